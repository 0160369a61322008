/*
 * Each frame, in edit mode as well, sets the RectTransform's width to its height × camera aspect ×
 * aspectCoeff. For example, height 1080, aspect 16/9 and coefficient 1 give width 1920.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    public class CanvasAspectScaler : MonoBehaviour
    {
        public Camera cam;
        public float aspectCoeff=1;
        Canvas canvas;
        RectTransform rect;

        void OnEnable()
        {
            canvas = GetComponent<Canvas>();
            rect = GetComponent<RectTransform>();
        }

        void Update()
        {
            // With no camera assigned, a frame only picks up the canvas's worldCamera, and
            // resizing starts on the next frame. If worldCamera is also null, it never starts.
            if(cam == null)
            {
                cam = canvas.worldCamera;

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
