// Stand-in for UnityEngine.UI's ScrollRect: a drag moves the top-left-anchored content within its viewport.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();

        public Vector2 normalizedPosition
        {
            get
            {
                Vector2 hidden = Hidden();
                Vector3 p = content.localPosition;
                return new Vector2(hidden.x > 0 ? Mathf.Clamp01(-p.x / hidden.x) : 0f, hidden.y > 0 ? Mathf.Clamp01(1f - p.y / hidden.y) : 0f);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 hidden = Hidden();
            Vector2 before = normalizedPosition;
            Vector3 p = content.localPosition;
            if (horizontal)
            {
                // Drags clamp straight to the content edges here, with no inertia; Unity's default
                // Elastic movement type lets content overshoot and then spring back.
                p.x = Mathf.Clamp(p.x + eventData.delta.x, -Mathf.Max(hidden.x, 0f), 0f);
            }
            if (vertical)
            {
                p.y = Mathf.Clamp(p.y + eventData.delta.y, 0f, Mathf.Max(hidden.y, 0f));
            }
            content.localPosition = p;
            if (normalizedPosition != before)
            {
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        private Vector2 Hidden()
        {
            RectTransform view = viewport != null ? viewport : (RectTransform)transform;
            return content.rect.size - view.rect.size;
        }
    }
}
