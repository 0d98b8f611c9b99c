// Stand-in for the Unity engine (UnityEngine): Input (touches, mouse and keys fed by the host), Touch, TouchPhase and KeyCode.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        internal sealed class FrameInput { public Touch? touch; public List<KeyCode> keys = new List<KeyCode>(); }
        internal static readonly Queue<FrameInput> queue = new Queue<FrameInput>();
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mouse;
        static bool s_mouseHeld, s_mouseDown, s_mouseUp;
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool touchSupported { get { return true; } }
        public static bool mousePresent { get { return false; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static Vector3 mousePosition { get { return s_mouse; } }
        public static bool anyKey { get { return s_held.Count > 0 || s_mouseHeld; } }
        public static bool anyKeyDown { get { return s_down.Count > 0 || s_mouseDown; } }
        /// <summary>
        /// Only button 0 ever reports, driven by the host's touches; Unity also reads the other
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetKey(string name) { return Parse(name, out var k) && GetKey(k); }
        public static bool GetKeyDown(string name) { return Parse(name, out var k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { return Parse(name, out var k) && GetKeyUp(k); }
        /// <summary>
        /// Axes and buttons always read 0 or false here; Unity reads the Input Manager and throws
        /// ArgumentException for a name not set up there.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }

        static bool Parse(string name, out KeyCode k)
        {
            switch (name)
            {
                case "up": k = KeyCode.UpArrow; return true;
                case "down": k = KeyCode.DownArrow; return true;
                case "left": k = KeyCode.LeftArrow; return true;
                case "right": k = KeyCode.RightArrow; return true;
                case "escape": k = KeyCode.Escape; return true;
                case "space": k = KeyCode.Space; return true;
                case "return": case "enter": k = KeyCode.Return; return true;
            }
            // An unknown name gives false here, where Unity throws ArgumentException; KeyCode
            // member names are also accepted, ignoring case.
            return Enum.TryParse(name, true, out k);
        }

        internal static void Reset()
        {
            queue.Clear(); s_touches = new Touch[0]; s_mouse = new Vector3(0f, 0f, 0f);
            s_mouseHeld = s_mouseDown = s_mouseUp = false; s_held.Clear(); s_down.Clear(); s_up.Clear();
        }

        internal static void NextFrame()
        {
            var f = queue.Count > 0 ? queue.Dequeue() : new FrameInput();
            s_down.Clear(); s_up.Clear();
            foreach (var k in s_held) s_up.Add(k);
            s_held.Clear();
            foreach (var k in f.keys) { if (!s_up.Remove(k)) s_down.Add(k); s_held.Add(k); }
            bool wasHeld = s_mouseHeld;
            if (f.touch.HasValue)
            {
                var t = f.touch.Value;
                t.deltaTime = Time.deltaTime;
                // At most one touch per frame, always finger 0, so multi-touch cannot occur.
                s_touches = new[] { t };
                s_mouse = new Vector3(t.position.x, t.position.y, 0f);
                s_mouseHeld = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                s_mouseDown = t.phase == TouchPhase.Began;
                s_mouseUp = !s_mouseHeld && wasHeld;
            }
            else
            {
                s_touches = new Touch[0];
                s_mouseHeld = s_mouseDown = false;
                s_mouseUp = wasHeld;
            }
        }
    }
}
