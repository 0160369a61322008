// Stand-in for UnityEngine.UI's Graphic, Text and Image: they keep what is set on them and draw nothing.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public void SetVerticesDirty() { }
    }

    public class Text : Graphic
    {
        [SerializeField] private string content = "";
        public Font font;
        public int fontSize = 14;

        public string text { get => content; set => content = value ?? ""; }

        public float preferredWidth => Regex.Replace(content, "<[^>]*>", "").Length * fontSize * 0.5f;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float fill = 1f;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}
