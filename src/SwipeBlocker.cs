/*
 * Turns SwipeMenu off when a press starts over this object's collider and back on when a press
 * ends elsewhere; the hover flag comes from Unity's OnMouseOver and OnMouseExit callbacks.
 */
using UnityEngine;
public class SwipeBlocker : MonoBehaviour
{
    [SerializeField]
    private bool isMouseOverBlocker;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && isMouseOverBlocker && (SwipeMenu.instance != null))
        {
            SwipeMenu.instance.SwitchOff();
        }

        if (Input.GetMouseButtonUp(0) && !isMouseOverBlocker && (SwipeMenu.instance != null))
        {
            SwipeMenu.instance.SwitchOn();
        }
    }

    public void OnMouseOver()
    {
        isMouseOverBlocker = true;
    }

    public void OnMouseExit()
    {
        isMouseOverBlocker = false;
    }
}
