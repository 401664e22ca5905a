// Stand-in for the Unity engine (the host): Input, answering the keys the user pressed (Host.PressedKeys).
// A pressed key is down for one frame and up the frame after; the mouse's motion (Host.MouseMotion) is the
// "Mouse X"/"Mouse Y" axes for one frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class Input
    {
        private static HashSet<string> s_Down = new HashSet<string>();
        private static HashSet<string> s_Previous = new HashSet<string>();
        // The buttons pressed during the GUI events of this frame and the last (after their frame's Update).
        private static HashSet<string> s_Pressed = new HashSet<string>(), s_LastPressed = new HashSet<string>();
        public static Vector3 mousePosition = Vector3.zero;
        private static Vector2 s_MouseMotion;

        // Called by the frame loop at the start of each frame.
        internal static void NewFrame()
        {
            s_Previous = s_Down;
            s_Down = new HashSet<string>();
            s_LastPressed = s_Pressed;
            s_Pressed = new HashSet<string>();
            foreach (string k in Host.PressedKeys) s_Down.Add(KeyName(k));
            Host.PressedKeys.Clear();
            s_MouseMotion = Host.MouseMotion;
            Host.MouseMotion = Vector2.zero;
        }
        // A key or button that goes down now (the start's drag and modifier click), down for the rest of the frame.
        internal static void Press(string name) { s_Down.Add(name); s_Pressed.Add(name); }
        // A key that comes up now: up for the rest of the frame.
        internal static void Release(string name) { s_Down.Remove(name); s_Previous.Add(name); }
        internal static void Reset() { s_Down.Clear(); s_Previous.Clear(); s_Pressed.Clear(); s_LastPressed.Clear(); mousePosition = Vector3.zero; s_MouseMotion = Vector2.zero; }
        // The keys that went down this frame, and those that came up (for the GUI's key events).
        internal static List<string> KeysDown() { return new List<string>(s_Down); }
        internal static List<string> KeysUp() { List<string> up = new List<string>(s_Previous); up.RemoveAll(s_Down.Contains); return up; }

        // The engine's name of a key, from either its name ("left shift", "y", "[0]") or its KeyCode name ("LeftShift").
        public static string KeyName(string name)
        {
            if (string.IsNullOrEmpty(name)) return "";
            KeyCode code;
            if (name.Length > 1 && !char.IsDigit(name[0]) && Enum.TryParse(name, true, out code) && name.ToLowerInvariant() != "equals") return KeyName(code);
            return name.ToLowerInvariant();
        }
        public static string KeyName(KeyCode key)
        {
            string s = key.ToString();
            int k = (int)key;
            if (key >= KeyCode.A && key <= KeyCode.Z) return s.ToLowerInvariant();
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return s.Substring(5);
            if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) return "[" + s.Substring(6) + "]";
            if (key >= KeyCode.F1 && key <= KeyCode.F15) return s.ToLowerInvariant();
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return "mouse " + (k - (int)KeyCode.Mouse0);
            if (key >= KeyCode.JoystickButton0 && key <= KeyCode.Joystick4Button19)
            {
                int n = k - (int)KeyCode.JoystickButton0;
                return n < 20 ? "joystick button " + n : "joystick " + (n / 20) + " button " + (n % 20);
            }
            if (k >= 33 && k <= 96) return ((char)k).ToString();
            switch (key)
            {
                case KeyCode.KeypadPeriod: return "[.]";
                case KeyCode.KeypadDivide: return "[/]";
                case KeyCode.KeypadMultiply: return "[*]";
                case KeyCode.KeypadMinus: return "[-]";
                case KeyCode.KeypadPlus: return "[+]";
                case KeyCode.KeypadEnter: return "enter";
                case KeyCode.KeypadEquals: return "equals";
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.RightArrow: return "right";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.PageUp: return "page up";
                case KeyCode.PageDown: return "page down";
                case KeyCode.CapsLock: return "caps lock";
                case KeyCode.ScrollLock: return "scroll lock";
                case KeyCode.RightShift: return "right shift";
                case KeyCode.LeftShift: return "left shift";
                case KeyCode.RightControl: return "right ctrl";
                case KeyCode.LeftControl: return "left ctrl";
                case KeyCode.RightAlt: return "right alt";
                case KeyCode.LeftAlt: return "left alt";
                case KeyCode.RightCommand: return "right cmd";
                case KeyCode.LeftCommand: return "left cmd";
                case KeyCode.LeftWindows: return "left super";
                case KeyCode.RightWindows: return "right super";
                case KeyCode.AltGr: return "alt gr";
                case KeyCode.SysReq: return "sys req";
            }
            return s.ToLowerInvariant();
        }

        public static bool GetKey(string name) { return s_Down.Contains(KeyName(name)); }
        public static bool GetKey(KeyCode key) { return s_Down.Contains(KeyName(key)); }
        // Down only in the frame the key went down, not while it is held.
        public static bool GetKeyDown(string name) { string k = KeyName(name); return s_Down.Contains(k) && !s_Previous.Contains(k); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
        public static bool GetKeyUp(string name) { string k = KeyName(name); return s_Previous.Contains(k) && !s_Down.Contains(k); }
        public static bool GetKeyUp(KeyCode key) { return GetKeyUp(KeyName(key)); }

        public static bool anyKey { get { return s_Down.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }

        public static string inputString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (string k in s_Down)
                {
                    if (k.Length == 1) sb.Append(k);
                    else if (k == "space") sb.Append(' ');
                    else if (k == "return" || k == "enter") sb.Append('\n');
                    else if (k == "backspace") sb.Append('\b');
                }
                return sb.ToString();
            }
        }

        public static bool GetMouseButton(int button) { return s_Down.Contains("mouse " + button); }
        // Down only in the frame the button went down, as a key; one pressed during the last frame's GUI events (the
        // start's drag) also in this frame, whose Update is the first to see it.
        public static bool GetMouseButtonDown(int button) { string k = "mouse " + button; return s_Down.Contains(k) && (!s_Previous.Contains(k) || s_LastPressed.Contains(k)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp("mouse " + button); }

        // The default buttons of the engine's input settings.
        private static string[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { "left ctrl", "mouse 0" };
                case "Fire2": return new[] { "left alt", "mouse 1" };
                case "Fire3": return new[] { "left cmd", "mouse 2" };
                case "Jump": return new[] { "space" };
                case "Submit": return new[] { "return", "enter", "joystick button 0" };
                case "Cancel": return new[] { "escape", "joystick button 1" };
                case "Horizontal": return new[] { "left", "right", "a", "d" };
                case "Vertical": return new[] { "up", "down", "w", "s" };
            }
            return new string[0];
        }
        public static bool GetButton(string buttonName) { return Array.Exists(ButtonKeys(buttonName), s_Down.Contains); }
        public static bool GetButtonDown(string buttonName) { return GetButton(buttonName); }
        public static bool GetButtonUp(string buttonName) { return Array.Exists(ButtonKeys(buttonName), GetKeyUp); }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis("right", "d") - Axis("left", "a");
                case "Vertical": return Axis("up", "w") - Axis("down", "s");
                case "Mouse X": return s_MouseMotion.x;
                case "Mouse Y": return s_MouseMotion.y;
            }
            return 0f;
        }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        private static float Axis(string a, string b) { return s_Down.Contains(a) || s_Down.Contains(b) ? 1f : 0f; }
    }
}
