// Stand-in for the Unity engine (the host): GUI. Nothing is rendered: every text drawn is recorded
// (Host.Drew), a clickable control answers the user's click on its text, image name or tooltip
// (Host.TakeClick), and a text field takes the user's typed text (Host.TakeText).
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin s_Skin, s_DefaultSkin;
        public static GUISkin skin
        {
            get { return s_Skin ?? (s_Skin = s_DefaultSkin ?? (s_DefaultSkin = new GUISkin { name = "GameSkin" })); }
            set { s_Skin = value; }
        }
        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static bool enabled = true;
        public static bool changed;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static string tooltip = "";

        static string s_NextControlName, s_FocusedControl = "";
        static int s_FocusedWindow = -1;

        // The origins of the groups, scroll views, areas and windows open this frame.
        static readonly Stack<Vector2> s_Clips = new Stack<Vector2>();
        static int s_ClipFrame = -1;
        static Stack<Vector2> Clips
        {
            get { if (s_ClipFrame != Time.frameCount) { s_Clips.Clear(); s_ClipFrame = Time.frameCount; } return s_Clips; }
        }
        internal static Vector2 ClipOffset { get { return Clips.Count > 0 ? Clips.Peek() : Vector2.zero; } }
        internal static void PushClip(Vector2 origin) { Clips.Push(ClipOffset + origin); }
        internal static void PopClip() { if (Clips.Count > 0) Clips.Pop(); }

        // Each script's OnGUI starts from the default state, as in the engine.
        internal static void BeginOnGUI()
        {
            s_Skin = null;
            color = backgroundColor = contentColor = Color.white;
            enabled = true;
            changed = false;
            matrix = Matrix4x4.identity;
            Clips.Clear();
            GUILayoutUtility.BeginOnGUI();
        }

        // A text is recorded once a frame, in its Repaint pass.
        internal static void Record(string text)
        {
            if (Event.current.type == EventType.Repaint) Host.Drew(text);
        }

        internal static bool Clicked(GUIContent content) { return Clicked(content, null); }

        // A control at a position also answers a click on a text that a label drew over it last frame, as a click at
        // that text's place would reach the control under it.
        internal static bool Clicked(GUIContent content, Rect? position)
        {
            TakeControlName();
            if (!enabled || !(Host.TakeClick(content.Labels()) || position.HasValue && (TakeClickAt(position.Value) || PressedAt(position.Value)))) return false;
            changed = true;
            return true;
        }

        // The screen rects of the texts that labels drew this frame and the last.
        static readonly Dictionary<string, Rect> s_Texts = new Dictionary<string, Rect>(), s_LastTexts = new Dictionary<string, Rect>();
        // And the screen rects of the boxes that drew a text, this frame and the last.
        static readonly Dictionary<string, Rect> s_Boxes = new Dictionary<string, Rect>(), s_LastBoxes = new Dictionary<string, Rect>();
        static int s_TextFrame = -1;
        static void TurnTexts()
        {
            if (s_TextFrame == Time.frameCount) return;
            Turn(s_Texts, s_LastTexts);
            Turn(s_Boxes, s_LastBoxes);
            s_TextFrame = Time.frameCount;
        }
        static void Turn(Dictionary<string, Rect> now, Dictionary<string, Rect> last)
        {
            last.Clear();
            foreach (KeyValuePair<string, Rect> t in now) last[t.Key] = t.Value;
            now.Clear();
        }
        static void PlaceBox(string text, Rect position)
        {
            TurnTexts();
            if (!string.IsNullOrEmpty(text) && Event.current.type == EventType.Repaint && !s_Boxes.ContainsKey(text)) s_Boxes[text] = new Rect(position.position + ClipOffset, position.size);
        }
        // A content drawn by a style: its text and its image, where a click reaches.
        internal static void Place(GUIContent content, Rect position)
        {
            Place(content.text, position);
            if (content.image != null) Place(content.image.name, position);
        }

        // The style a label drew its text with, for the place of a part of it (RestingPoint).
        static readonly Dictionary<string, GUIStyle> s_TextStyles = new Dictionary<string, GUIStyle>();
        static void Place(string text, Rect position, GUIStyle style = null)
        {
            TurnTexts();
            if (!string.IsNullOrEmpty(text) && Event.current.type == EventType.Repaint && !s_Texts.ContainsKey(text))
            {
                s_Texts[text] = new Rect(position.position + ClipOffset, position.size);
                s_TextStyles[text] = style;
            }
        }
        // The screen rect where the last whole frame drew the text.
        internal static bool LastPlace(string text, out Rect place)
        {
            return (s_TextFrame == Time.frameCount ? s_LastTexts : s_Texts).TryGetValue(text, out place);
        }

        // Where the mouse presses a label that the last two frames drew at the same place (come to rest): on its first
        // letter, a few pixels into its rect from the top-left corner (its middle when the rect is smaller).
        // A label drawn only as a part of a longer text (a link in a chat line) is pressed on its first letter where
        // the text's style lays it out.
        internal static bool RestingPoint(string label, out Vector2 point)
        {
            Rect now, before;
            point = Vector2.zero;
            if (s_TextFrame != Time.frameCount - 1) return false;
            string text = s_Texts.ContainsKey(label) ? label : null;
            if (text == null) foreach (string t in s_Texts.Keys) if (t.Contains(label)) { text = t; break; }
            if (text == null || !s_Texts.TryGetValue(text, out now) || !s_LastTexts.TryGetValue(text, out before) || now != before) return false;
            if (text != label)
            {
                GUIStyle style = s_TextStyles[text] ?? new GUIStyle();
                now.position = style.GetCursorPixelPosition(now, new GUIContent(text), text.IndexOf(label));
            }
            point = now.position + new Vector2(Mathf.Min(6f, now.width / 2f), Mathf.Min(6f, now.height / 2f));
            return true;
        }

        static bool TakeClickAt(Rect position) { return TakeClickOn(position, s_LastTexts, (screen, text) => screen.Contains(text.center)); }
        static bool TakeClickAround(Rect position) { return TakeClickOn(position, s_LastBoxes, (screen, box) => box.Contains(screen.min) && box.Contains(screen.max)); }

        // A pending click on a text drawn last frame where it meets the control's screen rect as the rule says.
        static bool TakeClickOn(Rect position, Dictionary<string, Rect> drawn, System.Func<Rect, Rect, bool> meets)
        {
            TurnTexts();
            Rect screen = new Rect(position.position + ClipOffset, position.size);
            foreach (string label in Host.PendingClicks)
            {
                Rect text;
                if (drawn.TryGetValue(label, out text) && meets(screen, text)) return Host.TakeClick(label);
            }
            return false;
        }

        // The start's click at a place (Host.ClickAt) pressed the mouse in the control's rect: the first control drawn
        // there uses the press.
        static bool PressedAt(Rect position)
        {
            Event e = Event.current;
            if (!enabled || !e.IsControlPress || !position.Contains(e.mousePosition)) return false;
            e.Use();
            return true;
        }

        static string TakeControlName() { string n = s_NextControlName; s_NextControlName = null; return n; }

        static GUIContent C(string t) { return new GUIContent(t); }
        static GUIContent C(Texture i) { return new GUIContent(i); }

        public static void Label(Rect position, string text) { Label(position, C(text), skin.label); }
        public static void Label(Rect position, Texture image) { Label(position, C(image), skin.label); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, C(text), style); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, C(image), style); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record(content.text); Place(content.text, position, style); if (content.image != null) Place(content.image.name, position); }

        public static void Box(Rect position, string text) { Box(position, C(text), skin.box); }
        public static void Box(Rect position, Texture image) { Box(position, C(image), skin.box); }
        public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, C(text), style); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, C(image), style); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Record(content.text); PlaceBox(content.text, position); }

        public static bool Button(Rect position, string text) { return Button(position, C(text), skin.button); }
        public static bool Button(Rect position, Texture image) { return Button(position, C(image), skin.button); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, C(image), style); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { Record(content.text); return Clicked(content, position); }

        public static bool RepeatButton(Rect position, string text) { return Button(position, C(text), skin.button); }
        public static bool RepeatButton(Rect position, Texture image) { return Button(position, C(image), skin.button); }
        public static bool RepeatButton(Rect position, GUIContent content) { return Button(position, content, skin.button); }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
        public static bool RepeatButton(Rect position, Texture image, GUIStyle style) { return Button(position, C(image), style); }
        public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return Button(position, content, style); }

        public static string TextField(Rect position, string text) { return DoTextField(text, -1, skin.textField, '\0'); }
        public static string TextField(Rect position, string text, int maxLength) { return DoTextField(text, maxLength, skin.textField, '\0'); }
        public static string TextField(Rect position, string text, GUIStyle style) { return DoTextField(text, -1, style, '\0'); }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return DoTextField(text, maxLength, style, '\0'); }
        public static string PasswordField(Rect position, string password, char maskChar) { return DoTextField(password, -1, skin.textField, maskChar); }
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return DoTextField(password, maxLength, skin.textField, maskChar); }
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return DoTextField(password, -1, style, maskChar); }
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return DoTextField(password, maxLength, style, maskChar); }
        public static string TextArea(Rect position, string text) { return DoTextField(text, -1, skin.textArea, '\0'); }
        public static string TextArea(Rect position, string text, int maxLength) { return DoTextField(text, maxLength, skin.textArea, '\0'); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return DoTextField(text, -1, style, '\0'); }
        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return DoTextField(text, maxLength, style, '\0'); }

        // The text fields drawn this frame and the last (by name, or "#" and the control id of one unnamed), for the
        // keyboard focus; the focused field's id while it holds GUIUtility.keyboardControl, and the frame it was drawn.
        static readonly List<string> s_Fields = new List<string>(), s_LastFields = new List<string>();
        static int s_FieldFrame = -1, s_FocusedId, s_FocusedFrame;

        // A new run's keyboard focus: no field or window focused, none drawn yet (Engine.Reset).
        internal static void ResetFocus()
        {
            FocusControl(""); UnfocusWindow(); s_NextControlName = null;
            s_Fields.Clear(); s_LastFields.Clear(); s_FieldFrame = -1; s_FocusedFrame = 0;
            GUIUtility.keyboardControl = 0;
        }

        // A field takes the next typed text (and the focus); a password field records its mask only. Typing goes to
        // the focused field, or while no field drawn last frame has the focus, to the first field drawn; Tab moves the
        // focus to the next field, as in the engine. The focused field holds GUIUtility.keyboardControl while it is drawn,
        // and loses the focus when the code clears it.
        static string DoTextField(string text, int maxLength, GUIStyle style, char maskChar)
        {
            int id = GUIUtility.GetControlID(FocusType.Keyboard);
            string name = TakeControlName() ?? "#" + id;
            if (s_FieldFrame != Time.frameCount) { s_LastFields.Clear(); s_LastFields.AddRange(s_Fields); s_Fields.Clear(); s_FieldFrame = Time.frameCount; }
            if (!s_Fields.Contains(name)) s_Fields.Add(name);
            if (s_FocusedId != 0 && s_FocusedFrame < Time.frameCount - 1 && GUIUtility.keyboardControl == s_FocusedId) GUIUtility.keyboardControl = s_FocusedId = 0;
            if (name == s_FocusedControl && s_FocusedId != 0 && GUIUtility.keyboardControl != s_FocusedId) FocusControl("");
            Event e = Event.current;
            if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Tab && s_LastFields.Count > 0)
            {
                FocusControl(s_LastFields[(s_LastFields.IndexOf(s_FocusedControl) + 1) % s_LastFields.Count]);
                e.Use();
            }
            string result = text ?? "";
            if (enabled && Host.TypedTexts.Count > 0 && (name == s_FocusedControl || !s_LastFields.Contains(s_FocusedControl)))
            {
                result = Host.TakeText(result);
                if (maxLength >= 0 && result.Length > maxLength) result = result.Substring(0, maxLength);
                if (name != s_FocusedControl) FocusControl(name);
                if (result != text) changed = true;
            }
            if (name == s_FocusedControl) { GUIUtility.keyboardControl = s_FocusedId = id; s_FocusedFrame = Time.frameCount; }
            Record(maskChar != '\0' ? new string(maskChar, result.Length) : result);
            return result;
        }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, C(text), skin.toggle); }
        public static bool Toggle(Rect position, bool value, Texture image) { return Toggle(position, value, C(image), skin.toggle); }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, skin.toggle); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, C(text), style); }
        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, C(image), style); }
        // A text-less toggle (a card's check box) also answers a click on the text of a box drawn around it.
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            Record(content.text);
            if (Clicked(content, position) || string.IsNullOrEmpty(content.text) && enabled && TakeClickAround(position) && (changed = true)) return !value;
            return value;
        }

        static GUIContent[] Cs(string[] texts) { GUIContent[] r = new GUIContent[texts.Length]; for (int i = 0; i < r.Length; i++) r[i] = C(texts[i]); return r; }
        static GUIContent[] Cs(Texture[] images) { GUIContent[] r = new GUIContent[images.Length]; for (int i = 0; i < r.Length; i++) r[i] = C(images[i]); return r; }

        public static int Toolbar(Rect position, int selected, string[] texts) { return DoGrid(selected, Cs(texts)); }
        public static int Toolbar(Rect position, int selected, Texture[] images) { return DoGrid(selected, Cs(images)); }
        public static int Toolbar(Rect position, int selected, GUIContent[] content) { return DoGrid(selected, content); }
        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) { return DoGrid(selected, Cs(texts)); }
        public static int Toolbar(Rect position, int selected, Texture[] images, GUIStyle style) { return DoGrid(selected, Cs(images)); }
        public static int Toolbar(Rect position, int selected, GUIContent[] content, GUIStyle style) { return DoGrid(selected, content); }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return DoGrid(selected, Cs(texts)); }
        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount) { return DoGrid(selected, Cs(images)); }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return DoGrid(selected, content); }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return DoGrid(selected, Cs(texts)); }
        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style) { return DoGrid(selected, Cs(images)); }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount, GUIStyle style) { return DoGrid(selected, content); }

        // The clicked cell's index, else the one selected.
        static int DoGrid(int selected, GUIContent[] contents)
        {
            TakeControlName();
            foreach (GUIContent c in contents) Record(c.text);
            if (!enabled) return selected;
            for (int i = 0; i < contents.Length; i++)
                if (Host.TakeClick(contents[i].Labels())) { if (i != selected) changed = true; return i; }
            return selected;
        }

        static float Clamp(float value, float a, float b) { return a < b ? Mathf.Clamp(value, a, b) : Mathf.Clamp(value, b, a); }
        // A slider pressed (Host.ClickAt) takes the value under the mouse, from its left (top) end to its right (bottom).
        static float Slider(Rect position, float value, float a, float b, bool horizontal)
        {
            TakeControlName();
            Vector2 mouse = Event.current.mousePosition;
            if (!PressedAt(position)) return Clamp(value, a, b);
            changed = true;
            return Mathf.Lerp(a, b, horizontal ? (mouse.x - position.x) / position.width : (mouse.y - position.y) / position.height);
        }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return Slider(position, value, leftValue, rightValue, true); }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return Slider(position, value, leftValue, rightValue, true); }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return Slider(position, value, topValue, bottomValue, false); }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) { return Slider(position, value, topValue, bottomValue, false); }
        static float Scrollbar(float value, float size, float a, float b) { TakeControlName(); return a < b ? Mathf.Clamp(value, a, Mathf.Max(a, b - size)) : Mathf.Clamp(value, Mathf.Min(a, b + size), a); }
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return Scrollbar(value, size, leftValue, rightValue); }
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style) { return Scrollbar(value, size, leftValue, rightValue); }
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return Scrollbar(value, size, topValue, bottomValue); }
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style) { return Scrollbar(value, size, topValue, bottomValue); }

        // An image's name is placed like a label's text: a text-less control drawn over it answers a click on that name.
        public static void DrawTexture(Rect position, Texture image) { if (image != null) Place(image.name, position); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { DrawTexture(position, image); }

        public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
        public static void BeginGroup(Rect position, string text) { BeginGroup(position, C(text), GUIStyle.none); }
        public static void BeginGroup(Rect position, Texture image) { BeginGroup(position, C(image), GUIStyle.none); }
        public static void BeginGroup(Rect position, GUIContent content) { BeginGroup(position, content, GUIStyle.none); }
        public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }
        public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, C(text), style); }
        public static void BeginGroup(Rect position, Texture image, GUIStyle style) { BeginGroup(position, C(image), style); }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { Record(content.text); PushClip(position.position); }
        public static void EndGroup() { PopClip(); }

        // As the engine does, the position is held to the content: from 0 to the part of the view that the area leaves out.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.width - position.width));
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.height - position.height));
            PushClip(position.position - scrollPosition);
            return scrollPosition;
        }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static void EndScrollView() { PopClip(); }
        public static void EndScrollView(bool handleScrollWheel) { PopClip(); }
        public static void ScrollTo(Rect position) { }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, C(text), skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image) { return Window(id, clientRect, func, C(image), skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return Window(id, clientRect, func, content, skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, C(text), style); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style) { return Window(id, clientRect, func, C(image), style); }
        // The title is recorded and the window's function draws its contents at once.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            Record(content.text);
            PushClip(clientRect.position);
            GUILayoutUtility.BeginWindow();
            try { if (func != null) func(id); }
            finally { GUILayoutUtility.EndWindow(); PopClip(); }
            return clientRect;
        }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, C(text), skin.window); }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, GUIContent content) { return Window(id, clientRect, func, content, skin.window); }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, C(text), style); }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style) { return Window(id, clientRect, func, content, style); }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusWindow(int windowID) { s_FocusedWindow = windowID; }
        public static void UnfocusWindow() { s_FocusedWindow = -1; }
        public static void BringWindowToFront(int windowID) { }
        public static void BringWindowToBack(int windowID) { }

        public static void SetNextControlName(string name) { s_NextControlName = name; }
        public static string GetNameOfFocusedControl() { return s_FocusedControl; }
        public static void FocusControl(string name) { s_FocusedControl = name ?? ""; s_FocusedId = 0; }
    }
}
