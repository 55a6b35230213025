// Stand-in for Unity's Input (UnityEngine): keys pressed through Engine.PressKey, the pointer where the host puts it; no touches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Key state of the current frame. A key pressed by Engine.PressKey is down (and held) for one frame and up
    /// the next. Mouse buttons are KeyCode.Mouse0 and on.
    /// </summary>
    public sealed class Input
    {
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>True while the key is held.</summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }

        /// <summary>True in the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>True in the frame the key was released.</summary>
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>True in the frame the button (0 left) went down.</summary>
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        /// <summary>True in the frame the button (0 left) was released.</summary>
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>Where the host put the pointer (Engine.MousePosition).</summary>
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }

        /// <summary>No accelerometer: zero.</summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }

        /// <summary>Always 0: no touch screen.</summary>
        public static int touchCount { get { return 0; } }

        /// <summary>Kept, no effect.</summary>
        public static bool simulateMouseWithTouches { get; set; } = true;

        /// <summary>Throws, as Unity does for an index past touchCount.</summary>
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        internal static void Press(KeyCode key) { pressed.Add(key); }

        internal static void NextFrame()
        {
            up = down;
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        /// <summary>This frame's GUI events: one per key down or up, then a repaint.</summary>
        internal static IEnumerable<Event> Events()
        {
            return down.Concat(up).Select(k => new Event { isKey = true, keyCode = k }).Append(new Event()).ToArray();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            up.Clear();
        }
    }
}
