// Stand-in for UnityEngine's Input: keys, the mouse and the tilt, set by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Return, Escape, KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow, Menu }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsUp = new bool[3];

        // Host-settable: the pointer in screen pixels and the device tilt.
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        public static bool GetKey(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];

        public static float GetAxisRaw(string axisName)
        {
            if (axisName != "Horizontal")
            {
                return 0f;
            }
            return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
        }

        // Host: the key is down (and held) during the next frame only.
        public static void SimulateKeyDown(KeyCode key) => pressed.Add(key);

        // Host: press or release a mouse button; GetMouseButtonDown/Up see it during the next frame.
        public static void SimulateMouseButton(int button, bool down)
        {
            if (buttons[button] != down)
            {
                buttons[button] = down;
                (down ? buttonsDown : buttonsUp)[button] = true;
            }
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            System.Array.Clear(buttonsDown);
            System.Array.Clear(buttonsUp);
        }

        internal static void Reset()
        {
            EndFrame();
            System.Array.Clear(buttons);
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }
}
