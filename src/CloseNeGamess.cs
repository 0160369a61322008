/*
 * Hides its own GameObject once the IsFirstGame key exists in PlayerPrefs. SetNotFirst writes that
 * key, and NewGame.IsNotFirstGame reads it.
 */
using UnityEngine;

public class CloseNeGamess : MonoBehaviour
{
    void Update()
    {
        if (NewGame.instance.IsNotFirstGame() && this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);

        }

    }

    public void SetNotFirst()
    {

        PlayerPrefs.SetString("IsFirstGame", "1");


    }
}
