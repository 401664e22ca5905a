// Stand-in for the Unity engine: the host's side that a player and a screen would be.
// The start feeds scripted input here (typed texts, clicks, keys); the GUI stand-in records here
// the texts that each frame draws, so the start can print what a screen shows.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // Texts typed by the user, taken one each by the text fields drawn, in drawing order.
        public static readonly Queue<string> TypedTexts = new Queue<string>();
        // Labels the user clicks: a control drawn with that text (or image name, or tooltip) answers true once.
        public static readonly List<string> PendingClicks = new List<string>();
        // Those of the pending clicks that are with the right mouse button (button 1).
        public static readonly List<string> RightClicks = new List<string>();
        // Keys pressed by the user: down for one frame, up the frame after.
        public static readonly List<string> PressedKeys = new List<string>();
        // The mouse's motion in the next frame (the "Mouse X"/"Mouse Y" axes' values for that frame).
        public static Vector2 MouseMotion;
        // Texts drawn by the frame being drawn, and by the last whole frame.
        public static readonly List<string> FrameTexts = new List<string>();
        public static readonly List<string> LastFrameTexts = new List<string>();

        public static void Type(string text) { TypedTexts.Enqueue(text); }
        public static void Click(string label) { PendingClicks.Add(label); }
        public static void RightClick(string label) { PendingClicks.Add(label); RightClicks.Add(label); }
        public static void Key(string name) { PressedKeys.Add(name); }
        public static void MoveMouse(float x, float y) { MouseMotion = new Vector2(x, y); }

        // A press of the mouse's button 0 on one label, moved to another and released there (Drag; a scene object's
        // name or a screen point "X Y" where no such label is drawn), or a click with a
        // modifier key held ("shift", "ctrl", "alt", "cmd"; none for the start's press; ModifierClick): one at a
        // time, taken by the GUI's events once its labels have come to rest (Event); Pointing until it is done.
        public static string PointerFrom, PointerTo, PointerModifier;
        public static bool Pointing { get { return PointerFrom != null; } }
        public static void Drag(string from, string to) { PointerFrom = from; PointerTo = to; PointerModifier = null; }
        public static void ModifierClick(string modifier, string label) { PointerFrom = label; PointerTo = null; PointerModifier = modifier; PointerOnControl = false; }
        // A click at a place (as drag's FROM names it): the control drawn there (a button, a toggle, a slider) takes the
        // mouse's press, as the engine's would; code that reads the mouse itself gets it where no control does.
        public static bool PointerOnControl;
        public static void ClickAt(string place) { ModifierClick(null, place); PointerOnControl = true; }

        // Called by the GUI stand-in for every text it draws.
        public static void Drew(string text)
        {
            if (!string.IsNullOrEmpty(text)) FrameTexts.Add(text);
        }

        // Called by a clickable control: true once when the user clicked a control with one of these labels.
        public static bool TakeClick(params string[] labels)
        {
            foreach (string label in labels)
            {
                if (string.IsNullOrEmpty(label)) continue;
                int i = PendingClicks.IndexOf(label);
                if (i >= 0) { PendingClicks.RemoveAt(i); return true; }
            }
            return false;
        }

        // Called by a text field: the next typed text, or the field's own value when none is waiting.
        public static string TakeText(string current)
        {
            return TypedTexts.Count > 0 ? TypedTexts.Dequeue() : current;
        }

        // Called at the end of each frame's drawing.
        public static void EndFrameRecord()
        {
            LastFrameTexts.Clear();
            LastFrameTexts.AddRange(FrameTexts);
            FrameTexts.Clear();
        }
    }
}
