/*
 * Each frame copies the alpha of the source Image's color onto this object's Text and leaves the
 * text's RGB unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class TextAlphaGrab : MonoBehaviour
    {
        public Image source;
        private Text text;

        void Awake()
        {
            text = GetComponent<Text>();
        }

        void Update()
        {
            var col = text.color;
            col.a = source.color.a;
            text.color = col;
        }
    }
}
