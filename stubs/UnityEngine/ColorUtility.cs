// Stand-in for UnityEngine's ColorUtility: colours to and from "#RRGGBB[AA]" hex strings.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color color) =>
            $"{Byte(color.r):X2}{Byte(color.g):X2}{Byte(color.b):X2}{Byte(color.a):X2}";

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            string hex = htmlString?.StartsWith('#') == true ? htmlString.Substring(1) : null;
            // Only #RRGGBB and #RRGGBBAA parse here; Unity also accepts #RGB, #RGBA and names such
            // as red.
            if (hex == null || (hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, null, out uint v))
            {
                return false;
            }
            v = hex.Length == 6 ? v << 8 | 0xFF : v;
            color = new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        static int Byte(float f) => Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);
    }
}
