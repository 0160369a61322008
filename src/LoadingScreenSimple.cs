/*
 * Overlay that turns loadingObject on and schedules Hide after the given seconds, optionally
 * setting the message first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenSimple : MonoBehaviour
{

    public static LoadingScreenSimple instance;

    [SerializeField]
    private Text message_txt;

    [SerializeField]
    private GameObject loadingObject;

    void Awake()
    {
        // Only the first instance becomes the shared one; later ones still hide their own object.
        if (instance == null)
        {
            instance = this;
        }
        loadingObject.SetActive(false);
    }

    public void Show(float seconds)
    {
        // Leaves message_txt showing whatever text it had before.
        loadingObject.SetActive(true);
        Invoke("Hide", seconds);
    }

    public void Show(float seconds, string message)
    {
        message_txt.text = message;
        loadingObject.SetActive(true);
        Invoke("Hide", seconds);
    }

    public void Hide()
    {
        loadingObject.SetActive(false);
    }

}
