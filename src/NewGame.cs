/*
 * A persistent singleton set by the most recently awakened instance. IsNotFirstGame is true once
 * any value is stored under IsFirstGame.
 */
using UnityEngine;

public class NewGame : MonoBehaviour {
    public static NewGame instance;
    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }
    public bool IsNotFirstGame()
    {

      return PlayerPrefs.HasKey("IsFirstGame");


    }
}
