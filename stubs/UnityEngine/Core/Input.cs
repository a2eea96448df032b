// Stand-in for Unity's Input (engine not available here): keys, buttons and axes held by the console or a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input comes only from Hold and SetAxis, which Unity lacks, and from BeginFrame, which fills
    /// this frame's key set from them; GetKeyDown and GetKeyUp then compare that set with the
    /// previous frame's.
    /// </summary>
    public static class Input
    {
        // Unity's default input settings: each button's keys, the first being what Hold presses.
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Fire1", new[] { KeyCode.Mouse0, KeyCode.LeftControl } },
            { "Fire2", new[] { KeyCode.Mouse1, KeyCode.LeftAlt } },
            { "Fire3", new[] { KeyCode.Mouse2, KeyCode.LeftShift } },
            { "Jump", new[] { KeyCode.Space } },
            { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter } },
            { "Cancel", new[] { KeyCode.Escape } },
        };
        static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, KeyValuePair<float, int>> axesHeld = new Dictionary<string, KeyValuePair<float, int>>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Holds a key (KeyCode or Unity key name) or a button for the next frames.
        public static void Hold(string keyOrButton, int frames)
        {
            KeyCode[] keys;
            KeyCode key = buttons.TryGetValue(keyOrButton, out keys) ? keys[0] : Parse(keyOrButton);
            if (key == KeyCode.None) throw new ArgumentException("unknown key or button: " + keyOrButton);
            held[key] = Math.Max(frames, held.TryGetValue(key, out int left) ? left : 0);
        }

        public static void SetAxis(string axis, float value, int frames) { axesHeld[axis] = new KeyValuePair<float, int>(value, frames); }

        internal static void Clear()
        {
            held.Clear();
            axesHeld.Clear();
            now.Clear();
            before.Clear();
            axes.Clear();
        }

        internal static void BeginFrame()
        {
            before = now;
            now = new HashSet<KeyCode>();
            foreach (KeyCode k in new List<KeyCode>(held.Keys))
            {
                now.Add(k);
                if (--held[k] <= 0) held.Remove(k);
            }
            axes.Clear();
            foreach (string a in new List<string>(axesHeld.Keys))
            {
                axes[a] = axesHeld[a].Key;
                if (axesHeld[a].Value <= 1) axesHeld.Remove(a);
                else axesHeld[a] = new KeyValuePair<float, int>(axesHeld[a].Key, axesHeld[a].Value - 1);
            }
        }

        internal static IEnumerable<KeyCode> KeysDown()
        {
            foreach (KeyCode k in now)
                if (!before.Contains(k)) yield return k;
        }

        // Unity key names: "1", "a", "left shift", "mouse 0"; KeyCode names work too.
        static KeyCode Parse(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            KeyCode k;
            return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
        }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return before.Contains(key) && !now.Contains(key); }
        /// <summary>
        /// An unknown name gives KeyCode.None and so false, where Unity throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }

        static bool Button(string name, Func<KeyCode, bool> test)
        {
            KeyCode[] keys;
            if (!buttons.TryGetValue(name, out keys)) throw new ArgumentException("Input Button " + name + " is not setup.");
            foreach (KeyCode k in keys)
                if (test(k)) return true;
            return false;
        }

        public static bool GetButton(string buttonName) { return Button(buttonName, GetKey); }
        public static bool GetButtonDown(string buttonName) { return Button(buttonName, GetKeyDown); }
        public static bool GetButtonUp(string buttonName) { return Button(buttonName, GetKeyUp); }

        /// <summary>
        /// Unity smooths keyboard axes over time in GetAxis, but here it returns the raw value
        /// unchanged.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        // Horizontal and Vertical follow the arrow and WASD keys unless an axis value is held.
        internal static float GetAxisRaw(string axisName)
        {
            float v;
            if (axes.TryGetValue(axisName, out v)) return v;
            if (axisName == "Horizontal") return Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S);
            // An axis that is not set up gives 0 here, where Unity throws an ArgumentException.
            return 0f;
        }

        static float Keys(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

        public static void ResetInputAxes()
        {
            axes.Clear();
            now.Clear();
            before.Clear();
        }
    }
}
