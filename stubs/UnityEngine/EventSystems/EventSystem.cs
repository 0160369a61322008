// Stand-in for UnityEngine.EventSystems: the event system, pointer data and handler interfaces, plus UIInput, the host's pointer.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public bool dragging;
        public GameObject pointerPress;
        public GameObject pointerDrag;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                // Disabling the current system leaves no current system in this stub, whereas
                // Unity falls back to another enabled event system if one remains.
                current = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            var data = new BaseEventData();
            if (currentSelectedGameObject != null)
            {
                // Unity refuses a selection change made from inside OnSelect or OnDeselect and
                // logs an error, but this stub has no such guard, so a handler that selects again
                // simply nests the calls.
                UIInput.Send<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(data));
            }
            currentSelectedGameObject = selected;
            if (selected != null)
            {
                UIInput.Send<ISelectHandler>(selected, h => h.OnSelect(data));
            }
        }
    }

    // Host API: a pointer pressed on, moved over and released from a named object, as Unity's input module does it.
    public static class UIInput
    {
        public static PointerEventData Down(GameObject target, Vector2 position)
        {
            var es = EventSystem.current;
            var data = new PointerEventData { position = position };
            if (!target.activeInHierarchy)
            {
                return data;
            }
            if (es != null && Handler<ISelectHandler>(target) != es.currentSelectedGameObject)
            {
                es.SetSelectedGameObject(null);
            }
            data.pointerPress = Handler<IPointerDownHandler>(target) ?? Handler<IPointerClickHandler>(target);
            Send<IPointerDownHandler>(data.pointerPress, h => h.OnPointerDown(data));
            data.pointerDrag = Handler<IDragHandler>(target);
            return data;
        }

        public static void Move(PointerEventData data, Vector2 delta)
        {
            data.delta = delta;
            if (delta == Vector2.zero || data.pointerDrag == null)
            {
                return;
            }
            data.position += delta;
            // Dragging begins on the first nonzero move here, unlike Unity's input module, which
            // waits until the pointer has moved past the event system's pixel drag threshold.
            if (!data.dragging)
            {
                data.dragging = true;
                Send<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            }
            Send<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
        }

        public static void Up(PointerEventData data)
        {
            data.delta = Vector2.zero;
            Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (data.dragging)
            {
                Send<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            }
            else if (data.pointerPress != null && data.pointerPress == Handler<IPointerClickHandler>(data.pointerPress))
            {
                Send<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            }
        }

        public static void Tap(GameObject target)
        {
            Up(Down(target, Vector2.zero));
        }

        internal static void Send<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null)
            {
                return;
            }
            foreach (var handler in Handlers<T>(target))
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static GameObject Handler<T>(GameObject start) where T : class, IEventSystemHandler
        {
            for (var t = start.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var found = new List<T>();
            foreach (var handler in go.GetComponentsInChildren<T>())
            {
                var c = (Component)(object)handler;
                if (c.gameObject == go && (!(c is Behaviour b) || b.enabled))
                {
                    found.Add(handler);
                }
            }
            return found;
        }
    }
}
