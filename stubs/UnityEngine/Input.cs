// Stand-in for UnityEngine.Input: no device here, so nothing is pressed or touched unless the start or a test sets it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, (bool Down, int Frame)> Keys = new Dictionary<KeyCode, (bool, int)>();
        private static readonly List<Touch> Touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        /// <summary>The characters typed this frame; set with SetInputString.</summary>
        public static string inputString
        {
            get { return _inputFrame == Time.frameCount ? _inputString : ""; }
        }

        private static string _inputString = "";
        private static int _inputFrame = -1;

        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return Touches.Count; } }
        public static Touch[] touches { get { return Touches.ToArray(); } }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static bool GetKey(KeyCode key) { return Keys.TryGetValue(key, out var k) && k.Down; }
        public static bool GetKeyDown(KeyCode key) { return Keys.TryGetValue(key, out var k) && k.Down && k.Frame == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { return Keys.TryGetValue(key, out var k) && !k.Down && k.Frame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { foreach (var k in Keys.Values) if (k.Down) return true; return false; } }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }

        /// <summary>Presses or releases a key (or Mouse0.. for a mouse button); the next frame sees it go down or up. Not a Unity member.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (GetKey(key) == down) return;
            Keys[key] = (down, Time.frameCount + 1);
        }

        /// <summary>The touches the screen reports from now on. Not a Unity member.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Touches.Clear();
            Touches.AddRange(touches);
        }

        /// <summary>Characters typed, seen by the next frame. Not a Unity member.</summary>
        public static void SetInputString(string typed)
        {
            _inputString = typed ?? "";
            _inputFrame = Time.frameCount + 1;
        }

        /// <summary>Releases everything. Not a Unity member.</summary>
        public static void Clear()
        {
            Keys.Clear();
            Touches.Clear();
            mousePosition = Vector3.zero;
            _inputString = "";
        }
    }
}
