/*
 * Sets the RectTransform's width to height × cam.aspect × aspectCoeff each frame, in edit mode as
 * well. It does nothing while no camera is assigned. CanvasPositionByOrientation can change
 * aspectCoeff for each orientation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    public class RectAspectScaler : MonoBehaviour
    {
        public Camera cam;
        public float aspectCoeff = 1;
        RectTransform rect;

        void Awake()
        {
            rect = GetComponent<RectTransform>();
        }

        void Update()
        {
            if (cam == null)
            {
                return;
            }
            else
            {
                var size = rect.sizeDelta;

                size.x = size.y * cam.aspect * aspectCoeff;

                rect.sizeDelta = size;
            }

        }
    }
}
