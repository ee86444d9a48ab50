// Stand-in for UnityEngine.Input: keys, mouse buttons, mouse position and axes that a program or
// test sets (SetKey, SetMouseButton, SetMousePosition, SetAxis); the state takes effect on the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Input
    {
        static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>(), s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_pendingAxes = new Dictionary<string, float>(), s_axes = new Dictionary<string, float>();
        static Vector3 s_pendingMouse, s_mouse;
        static Vector2 s_pendingScroll, s_scroll;
        static string s_pendingString = "", s_string = "";

        /// <summary>Holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) s_pendingKeys.Add(key); else s_pendingKeys.Remove(key); }
        /// <summary>Holds or releases mouse button 0, 1 or 2 from the next frame on.</summary>
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 position) => s_pendingMouse = position;
        public static void SetMouseScroll(Vector2 delta) => s_pendingScroll = delta;
        public static void SetAxis(string axisName, float value) => s_pendingAxes[axisName] = value;
        public static void SetInputString(string text) => s_pendingString = text ?? "";

        internal static void Reset()
        {
            s_pendingKeys.Clear(); s_keys.Clear(); s_prevKeys.Clear();
            s_pendingAxes.Clear(); s_axes.Clear();
            s_pendingMouse = s_mouse = Vector3.zero;
            s_pendingScroll = s_scroll = Vector2.zero;
            s_pendingString = s_string = "";
        }

        internal static void BeginFrame()
        {
            s_prevKeys.Clear(); s_prevKeys.UnionWith(s_keys);
            s_keys.Clear(); s_keys.UnionWith(s_pendingKeys);
            s_axes.Clear(); foreach (var a in s_pendingAxes) s_axes[a.Key] = a.Value;
            s_mouse = s_pendingMouse;
            s_scroll = s_pendingScroll; s_pendingScroll = Vector2.zero;
            s_string = s_pendingString; s_pendingString = "";
        }

        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key) && !s_prevKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_keys.Contains(key) && s_prevKeys.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// A name that was never set gives 0 here; Unity throws an ArgumentException for an axis
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// Returns the same value as GetAxis; in Unity, GetAxis is smoothed by the axis's
        /// sensitivity and gravity, while GetAxisRaw is not.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        public static Vector3 mousePosition => s_mouse;
        public static Vector2 mouseScrollDelta => s_scroll;
        public static string inputString => s_string;
        public static bool anyKey => s_keys.Count > 0;
        public static bool anyKeyDown { get { foreach (var k in s_keys) if (!s_prevKeys.Contains(k)) return true; return false; } }
    }
}
