// Stand-in for the Unity engine (the host): Event. Each frame OnGUI sees a KeyDown or KeyUp event for each key
// that went down or came up that frame, the mouse's events of a click or the start's drag, then a Repaint event; an
// event set lasts for its frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Event
    {
        static Event s_Current;
        static int s_Frame = -1;

        public EventType type, rawType;
        public KeyCode keyCode;
        public char character;
        public Vector2 delta;
        // The mouse in the coordinates of the group being drawn, as the engine gives it.
        Vector2 m_Mouse;
        public Vector2 mousePosition { get { return m_Mouse - GUI.ClipOffset; } set { m_Mouse = value + GUI.ClipOffset; } }
        public int button, clickCount;
        public EventModifiers modifiers;
        public string commandName = "";

        public Event() { }
        public Event(Event other)
        {
            type = other.type; rawType = other.rawType; keyCode = other.keyCode; character = other.character;
            m_Mouse = other.m_Mouse; delta = other.delta; button = other.button; clickCount = other.clickCount;
            modifiers = other.modifiers; commandName = other.commandName;
        }

        public static Event current
        {
            get
            {
                if (s_Current == null || s_Frame != Time.frameCount) { s_Current = new Event { type = EventType.Repaint, rawType = EventType.Repaint }; s_Frame = Time.frameCount; }
                return s_Current;
            }
            set { s_Current = value; s_Frame = Time.frameCount; }
        }

        public bool shift { get { return Has(EventModifiers.Shift); } set { Set(EventModifiers.Shift, value); } }
        public bool control { get { return Has(EventModifiers.Control); } set { Set(EventModifiers.Control, value); } }
        public bool alt { get { return Has(EventModifiers.Alt); } set { Set(EventModifiers.Alt, value); } }
        public bool command { get { return Has(EventModifiers.Command); } set { Set(EventModifiers.Command, value); } }
        public bool capsLock { get { return Has(EventModifiers.CapsLock); } set { Set(EventModifiers.CapsLock, value); } }
        public bool numeric { get { return Has(EventModifiers.Numeric); } set { Set(EventModifiers.Numeric, value); } }
        public bool functionKey { get { return Has(EventModifiers.FunctionKey); } }
        bool Has(EventModifiers m) { return (modifiers & m) != 0; }
        void Set(EventModifiers m, bool on) { modifiers = on ? modifiers | m : modifiers & ~m; }

        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }

        public void Use() { type = EventType.Used; }
        // A control drawn while the GUI is disabled takes no mouse press, as the engine filters it.
        public EventType GetTypeForControl(int controlID) { return !GUI.enabled && type == EventType.MouseDown ? EventType.Ignore : type; }

        // A key-down event for a key named as KeyCode names it ("Return", "A", "F1"), or a single character;
        // a leading &, ^, % or # holds Alt, Control, Command or Shift, as the engine's own form.
        public static Event KeyboardEvent(string key)
        {
            Event e = new Event { type = EventType.KeyDown, rawType = EventType.KeyDown };
            int i = 0;
            for (; i < key.Length - 1; i++)
            {
                char c = key[i];
                if (c == '&') e.alt = true; else if (c == '^') e.control = true; else if (c == '%') e.command = true; else if (c == '#') e.shift = true; else break;
            }
            string name = key.Substring(i);
            KeyCode code;
            if (name.Length == 1)
            {
                e.character = name[0];
                if (char.IsDigit(name[0])) e.keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + name);
                else if (Enum.TryParse(name, true, out code)) e.keyCode = code;
            }
            else if (Enum.TryParse(name, true, out code))
            {
                e.keyCode = code;
                if (code == KeyCode.Return || code == KeyCode.KeypadEnter) e.character = '\n';
                else if (code == KeyCode.Space) e.character = ' ';
                else if (code == KeyCode.Tab) e.character = '\t';
            }
            return e;
        }

        // The events of a frame's OnGUI passes: KeyDown for each key that went down this frame, KeyUp for each that
        // came up, then Repaint.
        internal static List<Event> FrameEvents()
        {
            List<Event> events = new List<Event>();
            foreach (string k in Input.KeysDown()) events.Add(KeyEvent(EventType.KeyDown, k));
            foreach (string k in Input.KeysUp()) events.Add(KeyEvent(EventType.KeyUp, k));
            // A click that no control took in a whole frame is a press and release of the mouse (the right button for
            // a right-click) at the place where its text was drawn, for code that reads the mouse itself (a card, a list
            // entry); once, and taken when that code uses the event.
            s_Clicks.Clear();
            foreach (string label in s_Untaken)
            {
                Rect place;
                if (!Host.PendingClicks.Contains(label) || !GUI.LastPlace(label, out place)) continue;
                int button = Host.RightClicks.Contains(label) ? 1 : 0;
                // The right button comes up in the frame of its click (Input.GetMouseButtonUp(1)).
                if (button == 1) Input.Release("mouse 1");
                foreach (EventType t in new[] { EventType.MouseDown, EventType.MouseUp })
                {
                    Event m = new Event { type = t, rawType = t, clickCount = 1, button = button, m_Mouse = place.center };
                    events.Add(m);
                    s_Clicks.Add(new KeyValuePair<string, Event>(label, m));
                }
            }
            events.AddRange(PointerEvents());
            events.Add(new Event { type = EventType.Repaint, rawType = EventType.Repaint });
            return events;
        }

        // The start's drag (Host.Drag): once both labels (or scene objects, screen points: Point) have come to rest, the
        // mouse's button 0 goes down on the first (MouseDown), the next frame moves to the second (MouseDrag), the
        // frame after comes up there (MouseUp, Input.GetMouseButtonUp(0)); held in between. Its click with a modifier
        // (Host.ModifierClick): the modifier's key held, the button goes down and up on the label at rest in one frame.
        // Input.mousePosition follows.
        static int s_PointerStep;
        static Vector2 s_PointerFrom, s_PointerAt;
        static List<Event> PointerEvents()
        {
            List<Event> events = new List<Event>();
            if (!Host.Pointing) { s_PointerStep = 0; return events; }
            Vector2 from, to = Vector2.zero;
            if (s_PointerStep == 0)
            {
                if (!Point(Host.PointerFrom, out from) || Host.PointerTo != null && !Point(Host.PointerTo, out to)) return events;
                EventModifiers held = EventModifiers.None;
                if (Host.PointerModifier != null)
                {
                    held = (EventModifiers)Enum.Parse(typeof(EventModifiers), Host.PointerModifier == "ctrl" ? "Control" : Host.PointerModifier == "cmd" ? "Command" : Host.PointerModifier, true);
                    Input.Press("left " + Host.PointerModifier);
                }
                Input.Press("mouse 0");
                Event down = Mouse(EventType.MouseDown, from, held);
                events.Add(down);
                if (Host.PointerTo == null)
                {
                    // The start's click at a place (Host.ClickAt): the control drawn there takes its press (GUI.PressedAt).
                    s_ControlPress = Host.PointerOnControl ? down : null;
                    Host.PointerOnControl = false;
                    Input.Release("mouse 0");
                    events.Add(Mouse(EventType.MouseUp, from, held));
                    Host.PointerFrom = Host.PointerModifier = null;
                    return events;
                }
                s_PointerFrom = from;
                s_PointerAt = to;
                Host.PressedKeys.Add("mouse 0");
                s_PointerStep = 1;
            }
            else if (s_PointerStep == 1)
            {
                Event drag = Mouse(EventType.MouseDrag, s_PointerAt, EventModifiers.None);
                drag.delta = s_PointerAt - s_PointerFrom;
                events.Add(drag);
                Host.PressedKeys.Add("mouse 0");
                s_PointerStep = 2;
            }
            else
            {
                Input.Release("mouse 0");
                events.Add(Mouse(EventType.MouseUp, s_PointerAt, EventModifiers.None));
                Host.PointerFrom = Host.PointerTo = null;
                s_PointerStep = 0;
            }
            return events;
        }

        // Where the mouse presses: a label at rest (GUI.RestingPoint); else a scene object of that name, at its screen
        // point through the main camera; else a screen point given as "X Y" (pixels from the top-left corner).
        static bool Point(string name, out Vector2 point)
        {
            if (GUI.RestingPoint(name, out point)) return true;
            GameObject go = GameObject.Find(name);
            if (go && Camera.main)
            {
                Vector3 screen = Camera.main.WorldToScreenPoint(go.transform.position);
                point = new Vector2(screen.x, Screen.height - screen.y);
                return screen.z > 0f;
            }
            string[] xy = name.Split(' ');
            float x, y;
            if (xy.Length != 2 || !float.TryParse(xy[0], out x) || !float.TryParse(xy[1], out y)) return false;
            point = new Vector2(x, y);
            return true;
        }

        static Event s_ControlPress;
        internal bool IsControlPress { get { return this == s_ControlPress && type == EventType.MouseDown; } }

        static Event Mouse(EventType type, Vector2 at, EventModifiers held)
        {
            Input.mousePosition = new Vector3(at.x, Screen.height - at.y, 0f);
            return new Event { type = type, rawType = type, button = 0, clickCount = 1, modifiers = held, m_Mouse = at };
        }

        static readonly List<KeyValuePair<string, Event>> s_Clicks = new List<KeyValuePair<string, Event>>();
        static readonly List<string> s_Untaken = new List<string>(), s_Pressed = new List<string>();

        // After the frame's events: the clicks the code used are taken; the clicks that came before this frame and
        // are still waiting have had their press.
        internal static void EndFrameClicks()
        {
            foreach (string label in s_Clicks.ConvertAll(c => c.Key).Distinct())
            {
                if (s_Clicks.Exists(c => c.Key == label && c.Value.type == EventType.Used)) Host.PendingClicks.Remove(label);
                s_Pressed.Add(label);
            }
            s_Pressed.RemoveAll(l => !Host.PendingClicks.Contains(l));
            Host.RightClicks.RemoveAll(l => !Host.PendingClicks.Contains(l));
            s_Untaken.Clear();
            foreach (string l in Host.PendingClicks) if (!s_Pressed.Contains(l)) s_Untaken.Add(l);
        }

        static Dictionary<string, KeyCode> s_Codes;
        static Event KeyEvent(EventType type, string keyName)
        {
            if (s_Codes == null)
            {
                s_Codes = new Dictionary<string, KeyCode>();
                foreach (KeyCode c in Enum.GetValues(typeof(KeyCode))) if (!s_Codes.ContainsKey(Input.KeyName(c))) s_Codes[Input.KeyName(c)] = c;
            }
            Event e = new Event { type = type, rawType = type };
            s_Codes.TryGetValue(keyName, out e.keyCode);
            if (type == EventType.KeyDown)
                e.character = keyName.Length == 1 ? keyName[0] : e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter ? '\n' : e.keyCode == KeyCode.Space ? ' ' : '\0';
            return e;
        }

        public override string ToString() { return "Event:" + type; }
    }
}
