/*
 * ShowInfoPopUp instantiates the InfoWindow prefab from Resources and initialises its PopUpWindow
 * with the message and OK action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    public enum PopUpTypeEnum
    {
        info,
        ask,
        error
    }
    public static void ShowInfoPopUp(string message, UnityAction action)
    {
        GameObject instance = Instantiate(Resources.Load("PopUp/InfoWindow")) as GameObject;
        PopUpWindow window = instance.GetComponent<PopUpWindow>();
        window.Init(message, action);
    }
}
