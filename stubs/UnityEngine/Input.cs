// Stand-in for the Unity engine: Input (read by the game; set by the host, one frame of Down/Up after each change).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] held = new bool[7], was = new bool[7], down = new bool[7], up = new bool[7];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysWas = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static int touchCount => touchList.Length;

        // Host setters (not Unity API).
        public static void SetMousePosition(Vector3 position) => mouse = position;
        public static void SetMouseButton(int button, bool isHeld) => held[button] = isHeld;
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetTouches(Touch[] list) => touchList = list ?? new Touch[0];

        internal static void NextFrame()
        {
            for (int b = 0; b < held.Length; b++)
            {
                down[b] = held[b] && !was[b];
                up[b] = !held[b] && was[b];
                was[b] = held[b];
            }
            keysDown.Clear(); keysDown.UnionWith(keys); keysDown.ExceptWith(keysWas);
            keysUp.Clear(); keysUp.UnionWith(keysWas); keysUp.ExceptWith(keys);
            keysWas.Clear(); keysWas.UnionWith(keys);
        }

        internal static void Clear()
        {
            mouse = Vector3.zero;
            for (int b = 0; b < held.Length; b++) held[b] = was[b] = down[b] = up[b] = false;
            keys.Clear(); keysWas.Clear(); keysDown.Clear(); keysUp.Clear();
            axes.Clear();
            touchList = new Touch[0];
        }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
