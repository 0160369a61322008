/*
 * Shows a "3, 2, 1, GO" countdown on its child Canvas after a two-second delay, then destroys its
 * own GameObject at 4.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Countdown_ruler : MonoBehaviour
{
    private float timer;
    private Text text;
    private Canvas canvas;

    private void Start()
    {
        text = GetComponentInChildren<Text>();
        canvas = GetComponentInChildren<Canvas>();
        text.enabled = false;
        canvas.enabled = false;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        // The checks are not exclusive, so later ones overwrite the text in the same frame: at
        // timer 3.5 the text becomes "3", then "2", then "1", and "1" is what shows.
        if (timer > 2f)
        {
            canvas.enabled = true;
            text.enabled = true;
            text.text = "3";
        }

        if (timer > 2.7)
        {
            text.text = "2";
        }

        if (timer > 3.4)
        {
            text.text = "1";
        }

        if (timer > 4f)
        {
            text.text = "GO";
        }

        if (timer > 4.5)
        {
            Destroy(gameObject);
        }
    }
}
