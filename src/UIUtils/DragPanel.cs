/*
 * Keeps a list of the pointers currently pressed on this UI element, using the EventSystem down
 * and up callbacks, and passes both on as events. A pointer is added once even if pressed again.
 * Removal comes after OnPointerUpEvent fires, so its subscribers still find the released pointer
 * in Pointers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UIUtils
{
    public class DragPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public readonly List<PointerEventData> Pointers = new List<PointerEventData>();
        public event Action<PointerEventData> OnPointerDownEvent;
        public event Action<PointerEventData> OnPointerUpEvent;
        public void OnPointerDown(PointerEventData eventData)
        {
            if(!Pointers.Contains(eventData))
            {
                Pointers.Add(eventData);
            }
            OnPointerDownEvent?.Invoke(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnPointerUpEvent?.Invoke(eventData);
            Pointers.Remove(eventData);
        }
    }
}
