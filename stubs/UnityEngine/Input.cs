// Stand-in for the Unity engine: Input (mouse, touches, keys). There is no device: the host sets
// the state between frames through the internal Set* calls, and nothing is pressed until it does.
// A button or key set down (or up) reads as pressed (or released) "this frame" during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    /// <summary>
    /// Unity's Touch has more members than this stub, such as pressure, radius, type and the stylus
    /// angles; only the six below exist here.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// This is a subset of Unity's KeyCode with the same numbers; many keys, such as the keypad
    /// digits, punctuation and Mouse3 to Mouse6, have no member here.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
        K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116,
        U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        End = 279,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
        F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }

    /// <summary>
    /// Unlike Unity's Input, this stub has no virtual axes or named buttons (GetAxis, GetButton)
    /// and no anyKey or inputString.
    /// </summary>
    public static class Input
    {
        /// <summary>A button or key: held or not, and the frame in which it last went down and up.</summary>
        sealed class Switch
        {
            public bool held;
            public int downFrame = -1;
            public int upFrame = -1;
        }

        static Vector3 s_mousePosition;
        static readonly Dictionary<int, Switch> s_mouse = new Dictionary<int, Switch>();
        static readonly Dictionary<KeyCode, Switch> s_keys = new Dictionary<KeyCode, Switch>();
        static Touch[] s_touches = new Touch[0];

        /// <summary>Pointer position in pixels, origin bottom-left (z is 0).</summary>
        public static Vector3 mousePosition { get { return s_mousePosition; } }

        public static bool GetMouseButton(int button) { return Held(s_mouse, button); }
        public static bool GetMouseButtonDown(int button) { return WentDown(s_mouse, button); }
        public static bool GetMouseButtonUp(int button) { return WentUp(s_mouse, button); }

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_touches.Length)
                throw new UnityException("Index out of bounds.");
            return s_touches[index];
        }

        public static bool GetKey(KeyCode key) { return MouseKey(key) >= 0 ? GetMouseButton(MouseKey(key)) : Held(s_keys, key); }
        public static bool GetKeyDown(KeyCode key) { return MouseKey(key) >= 0 ? GetMouseButtonDown(MouseKey(key)) : WentDown(s_keys, key); }
        public static bool GetKeyUp(KeyCode key) { return MouseKey(key) >= 0 ? GetMouseButtonUp(MouseKey(key)) : WentUp(s_keys, key); }

        static int MouseKey(KeyCode key)
        {
            return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 ? key - KeyCode.Mouse0 : -1;
        }

        static bool Held<T>(Dictionary<T, Switch> map, T id)
        {
            Switch s;
            return map.TryGetValue(id, out s) && (s.held || s.upFrame == Time.frameCount && s.downFrame == Time.frameCount);
        }

        static bool WentDown<T>(Dictionary<T, Switch> map, T id)
        {
            Switch s;
            return map.TryGetValue(id, out s) && s.downFrame == Time.frameCount;
        }

        static bool WentUp<T>(Dictionary<T, Switch> map, T id)
        {
            Switch s;
            return map.TryGetValue(id, out s) && s.upFrame == Time.frameCount;
        }

        static void Set<T>(Dictionary<T, Switch> map, T id, bool down)
        {
            Switch s;
            if (!map.TryGetValue(id, out s)) map[id] = s = new Switch();
            if (s.held == down) return;
            s.held = down;
            // Read during the frame the host runs next.
            if (down) s.downFrame = Time.frameCount + 1;
            else s.upFrame = Time.frameCount + 1;
        }

        // ---- the host's side ----

        internal static void SetMousePosition(Vector3 position) { s_mousePosition = new Vector3(position.x, position.y, 0f); }

        internal static void SetMouseButton(int button, bool down) { Set(s_mouse, button, down); }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (MouseKey(key) >= 0) SetMouseButton(MouseKey(key), down);
            else Set(s_keys, key, down);
        }

        internal static void SetTouches(Touch[] touches) { s_touches = touches != null ? (Touch[])touches.Clone() : new Touch[0]; }

        internal static void Reset()
        {
            s_mousePosition = Vector3.zero;
            s_mouse.Clear();
            s_keys.Clear();
            s_touches = new Touch[0];
        }
    }
}
