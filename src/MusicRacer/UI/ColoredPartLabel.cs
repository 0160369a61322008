/*
 * Label that sits on AnchorTarget, copies the canvas camera's rotation so it faces the view, and
 * stretches an arrow toward ArrowTarget. Start caches the parent Canvas's worldCamera and the
 * TransformScaler that Show and Hide animate, so Show or Hide called before Start finds no scaler.
 */
using UnityEngine;

namespace MusicRacer.UI
{
    public class ColoredPartLabel : MonoBehaviour
    {
        public Transform AnchorTarget;
        public Transform ArrowTarget;

        [SerializeField]
        private Transform arrow;

        Camera cam;

        TransformScaler scaler;

        public void Show()
        {
            scaler.ToMax();
        }
        public void Hide()
        {
            scaler.ToMin();
        }

        void Start()
        {
            var canvas = GetComponentInParent<Canvas>();
            cam = canvas.worldCamera;
            scaler = GetComponent<TransformScaler>();
        }
        private void Update()
        {
            if (AnchorTarget != null && ArrowTarget != null)
            {
                transform.position = AnchorTarget.position;
                transform.rotation = cam.transform.rotation;

                var diff = ArrowTarget.position - arrow.transform.position;
                // LookRotation points the arrow's local z axis at ArrowTarget.
                arrow.transform.rotation = Quaternion.LookRotation(diff, Vector3.up);

                var arrowSc = arrow.localScale;
                // The z scale equals the distance along that axis, so a target 3 units away gives
                // z = 3, and the arrow lengthens or shortens as the targets move.
                arrowSc.z = diff.magnitude;
                arrow.localScale = arrowSc;
            }
        }
    }
}
