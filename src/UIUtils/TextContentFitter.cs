/*
 * Each frame sets this RectTransform's width to the target Text's preferred width plus padding, so
 * the box follows the text; the height is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class TextContentFitter : MonoBehaviour
    {
        public Text target;
        public float padding;
        RectTransform rect;

        void Awake()
        {
            rect = GetComponent<RectTransform>();
        }
        void Update()
        {
            var size = rect.sizeDelta;
            size.x = target.preferredWidth + padding;
            rect.sizeDelta = size;
        }
    }
}
