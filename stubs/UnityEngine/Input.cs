// Stand-in for Unity's Input: axes, buttons, keys and the mouse, set from outside by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseHeld;
        static bool mouseDown;
        static bool mouseUp;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// An axis never set gives 0 here, where Unity throws for an axis not defined in its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 reports here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = Mathf.Clamp(value, -1f, 1f);
        }

        public static void PressButton(string buttonName)
        {
            buttonsDown.Add(buttonName);
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouse(bool held, Vector3? position = null)
        {
            mouseDown |= held && !mouseHeld;
            mouseUp |= !held && mouseHeld;
            mouseHeld = held;
            mousePosition = position ?? mousePosition;
        }

        internal static void EndFrame()
        {
            buttonsDown.Clear();
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
        }

        internal static void Reset()
        {
            axes.Clear();
            EndFrame();
            mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }
}
