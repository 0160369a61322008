/*
 * Spins the podium's Rigidbody while the player drags. OnDrag stores the latest pointer delta, and
 * each FixedUpdate applies a torque about Axis scaled by the horizontal part. OnEndDrag zeroes the
 * delta, so the torque stops when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MusicRacer.UI
{
    public class PodiumDrag : MonoBehaviour,IDragHandler,IEndDragHandler
    {
        public Vector3 Axis;
        public Rigidbody Rigidbody;

        Vector2 delta;

        public void OnDrag(PointerEventData eventData)
        {
            delta = eventData.delta;
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            delta = Vector2.zero;
        }
        private void FixedUpdate()
        {
            Rigidbody.AddRelativeTorque(Axis * delta.x);
        }
    }
}
