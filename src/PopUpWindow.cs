/*
 * Init sets the label text and adds the action to the OK button; a null action adds nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopUpWindow : MonoBehaviour
{
    public Text title;
    public Button ok_btn;
    public void Init(string message, UnityAction action)
    {
        title.text = message;
        if (action != null)
        {
            ok_btn.onClick.AddListener(action);
        }
    }
}
