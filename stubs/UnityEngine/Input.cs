// Stand-in for the Unity engine: Input (read by the game; set by the host, one frame of Down/Up after each change).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] held = new bool[7], was = new bool[7], down = new bool[7], up = new bool[7];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An axis that was never set reads 0 here. Unity throws an ArgumentException for an axis
        /// not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        /// <summary>No touch screen: no touches.</summary>
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;

        // Host setters (not Unity API).
        public static void SetMousePosition(Vector3 position) => mouse = position;
        public static void SetMouseButton(int button, bool isHeld) => held[button] = isHeld;
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void NextFrame()
        {
            for (int b = 0; b < held.Length; b++)
            {
                down[b] = held[b] && !was[b];
                up[b] = !held[b] && was[b];
                was[b] = held[b];
            }
        }

        internal static void Clear()
        {
            mouse = Vector3.zero;
            for (int b = 0; b < held.Length; b++) held[b] = was[b] = down[b] = up[b] = false;
            keys.Clear();
            axes.Clear();
        }
    }

    /// <summary>
    /// Holds only three keys, with Unity's numbers for them.
    /// </summary>
    public enum KeyCode
    {
        LeftShift = 304, LeftControl = 306, LeftAlt = 308
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began = 0, Ended = 3 }
}
