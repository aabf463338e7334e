// The input devices of a headless player: the start presses, holds and releases named buttons and axes
// (press Dash, hold Horizontal 1); Unity's legacy Input and the Rewired stand-in read them. A change made
// between frames takes effect at the start of the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Headless
{
    public static class InputState
    {
        class Control
        {
            public float value;
            public bool held;
            public int downFrame = -1, upFrame = -1;
            public bool releaseNextFrame;
        }

        static readonly Dictionary<string, Control> s_controls = new Dictionary<string, Control>();
        static readonly List<(string name, float value, bool hold)> s_pending = new List<(string, float, bool)>();

        internal static void Reset()
        {
            s_controls.Clear();
            s_pending.Clear();
        }

        /// <summary>Presses a button for one frame.</summary>
        public static void Press(string name)
        {
            s_pending.Add((name, 1f, false));
        }

        /// <summary>Holds a button, or an axis at value, until released.</summary>
        public static void Hold(string name, float value = 1f)
        {
            s_pending.Add((name, value, true));
        }

        public static void Release(string name)
        {
            s_pending.Add((name, 0f, true));
        }

        static Control Get(string name)
        {
            if (!s_controls.TryGetValue(name, out Control c)) s_controls[name] = c = new Control();
            return c;
        }

        internal static void BeginFrame()
        {
            int frame = Time.frameCount;
            foreach (Control c in s_controls.Values.Where(c => c.releaseNextFrame))
            {
                SetHeld(c, false, 0f, frame);
                c.releaseNextFrame = false;
            }
            foreach (var (name, value, hold) in s_pending)
            {
                Control c = Get(name);
                SetHeld(c, value != 0f, value, frame);
                c.releaseNextFrame = !hold;
            }
            s_pending.Clear();
        }

        static void SetHeld(Control c, bool held, float value, int frame)
        {
            if (held && !c.held) c.downFrame = frame;
            if (!held && c.held) c.upFrame = frame;
            c.held = held;
            c.value = value;
        }

        internal static void ResetAll()
        {
            foreach (Control c in s_controls.Values)
            {
                c.held = false;
                c.value = 0f;
                c.downFrame = c.upFrame = -1;
            }
        }

        public static bool GetButton(string name)
        {
            return s_controls.TryGetValue(name, out Control c) && c.held;
        }

        public static bool GetButtonDown(string name)
        {
            return s_controls.TryGetValue(name, out Control c) && c.downFrame == Time.frameCount;
        }

        public static bool GetButtonUp(string name)
        {
            return s_controls.TryGetValue(name, out Control c) && c.upFrame == Time.frameCount;
        }

        /// <summary>
        /// Returns the held value at once, with no easing, so it acts like Unity's
        /// Input.GetAxisRaw; Unity's Input.GetAxis instead moves a keyboard-driven axis toward its
        /// target at the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string name)
        {
            return s_controls.TryGetValue(name, out Control c) && c.held ? c.value : 0f;
        }
    }
}
