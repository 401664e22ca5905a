// Stand-in for the Unity engine (the host): GUILayout. Each control takes a rect from the simple layout
// of GUILayoutUtility and then does what the GUI control does.
namespace UnityEngine
{
    public class GUILayout
    {
        static GUISkin S { get { return GUI.skin; } }
        static GUIContent C(string t) { return new GUIContent(t); }
        static GUIContent C(Texture i) { return new GUIContent(i); }
        static Rect R(GUIContent c, GUIStyle s, GUILayoutOption[] o) { return GUILayoutUtility.Place(c, s, o); }

        public static void Label(string text, params GUILayoutOption[] options) { Label(C(text), S.label, options); }
        public static void Label(Texture image, params GUILayoutOption[] options) { Label(C(image), S.label, options); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, S.label, options); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(C(text), style, options); }
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { Label(C(image), style, options); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(R(content, style, options), content, style); }

        public static void Box(string text, params GUILayoutOption[] options) { Box(C(text), S.box, options); }
        public static void Box(Texture image, params GUILayoutOption[] options) { Box(C(image), S.box, options); }
        public static void Box(GUIContent content, params GUILayoutOption[] options) { Box(content, S.box, options); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(C(text), style, options); }
        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { Box(C(image), style, options); }
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(R(content, style, options), content, style); }

        public static bool Button(string text, params GUILayoutOption[] options) { return Button(C(text), S.button, options); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(C(image), S.button, options); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, S.button, options); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(C(text), style, options); }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(C(image), style, options); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(R(content, style, options), content, style); }

        /// <summary>
        /// Every RepeatButton overload in this stub goes through Button, so it reports a click the
        /// way Button does, unlike Unity, whose RepeatButton returns true on every frame while the
        /// button is held down.
        /// </summary>
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return Button(C(text), S.button, options); }
        public static bool RepeatButton(Texture image, params GUILayoutOption[] options) { return Button(C(image), S.button, options); }
        public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) { return Button(content, S.button, options); }
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(C(text), style, options); }
        public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(C(image), style, options); }
        public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return Button(content, style, options); }

        public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, -1, S.textField, options); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return TextField(text, maxLength, S.textField, options); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.TextField(R(C(text), style, options), text, maxLength, style); }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return PasswordField(password, maskChar, -1, S.textField, options); }
        public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) { return PasswordField(password, maskChar, maxLength, S.textField, options); }
        public static string PasswordField(string password, char maskChar, GUIStyle style, params GUILayoutOption[] options) { return PasswordField(password, maskChar, -1, style, options); }
        public static string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.PasswordField(R(C(password), style, options), password, maskChar, maxLength, style); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return TextArea(text, -1, S.textArea, options); }
        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return TextArea(text, maxLength, S.textArea, options); }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return TextArea(text, -1, style, options); }
        public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.TextArea(R(C(text), style, options), text, maxLength, style); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, C(text), S.toggle, options); }
        public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) { return Toggle(value, C(image), S.toggle, options); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return Toggle(value, content, S.toggle, options); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, C(text), style, options); }
        public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, C(image), style, options); }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Toggle(R(content, style, options), value, content, style); }

        static GUIContent[] Cs(string[] t) { GUIContent[] r = new GUIContent[t.Length]; for (int i = 0; i < r.Length; i++) r[i] = C(t[i]); return r; }
        static GUIContent[] Cs(Texture[] t) { GUIContent[] r = new GUIContent[t.Length]; for (int i = 0; i < r.Length; i++) r[i] = C(t[i]); return r; }
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return Toolbar(selected, Cs(texts), S.button, options); }
        public static int Toolbar(int selected, Texture[] images, params GUILayoutOption[] options) { return Toolbar(selected, Cs(images), S.button, options); }
        public static int Toolbar(int selected, GUIContent[] content, params GUILayoutOption[] options) { return Toolbar(selected, content, S.button, options); }
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return Toolbar(selected, Cs(texts), style, options); }
        public static int Toolbar(int selected, Texture[] images, GUIStyle style, params GUILayoutOption[] options) { return Toolbar(selected, Cs(images), style, options); }
        /// <summary>
        /// The rect is placed from an empty content and only the style in this stub, not from the
        /// buttons' contents, so the toolbar's laid-out size does not grow with its labels as it
        /// does in Unity.
        /// </summary>
        public static int Toolbar(int selected, GUIContent[] content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Toolbar(R(GUIContent.none, style, options), selected, content, style); }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, Cs(texts), xCount, S.button, options); }
        public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, Cs(images), xCount, S.button, options); }
        public static int SelectionGrid(int selected, GUIContent[] content, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, content, xCount, S.button, options); }
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return SelectionGrid(selected, Cs(texts), xCount, style, options); }
        public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options) { return SelectionGrid(selected, Cs(images), xCount, style, options); }
        public static int SelectionGrid(int selected, GUIContent[] content, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GUI.SelectionGrid(R(GUIContent.none, style, options), selected, content, xCount, style); }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return HorizontalSlider(value, leftValue, rightValue, S.horizontalSlider, S.horizontalSliderThumb, options); }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) { return GUI.HorizontalSlider(R(GUIContent.none, slider, options), value, leftValue, rightValue, slider, thumb); }
        public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { return VerticalSlider(value, topValue, bottomValue, S.verticalSlider, S.verticalSliderThumb, options); }
        public static float VerticalSlider(float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) { return GUI.VerticalSlider(R(GUIContent.none, slider, options), value, topValue, bottomValue, slider, thumb); }
        public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options) { return HorizontalScrollbar(value, size, leftValue, rightValue, S.horizontalScrollbar, options); }
        public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, GUIStyle style, params GUILayoutOption[] options) { return GUI.HorizontalScrollbar(R(GUIContent.none, style, options), value, size, leftValue, rightValue, style); }
        public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, params GUILayoutOption[] options) { return VerticalScrollbar(value, size, topValue, bottomValue, S.verticalScrollbar, options); }
        public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUIStyle style, params GUILayoutOption[] options) { return GUI.VerticalScrollbar(R(GUIContent.none, style, options), value, size, topValue, bottomValue, style); }

        /// <summary>
        /// The same amount goes to both width and height in this stub, unlike Unity, which adds the
        /// space only along the enclosing group's direction.
        /// </summary>
        public static void Space(float pixels) { GUILayoutUtility.Place(new Vector2(pixels, pixels)); }
        /// <summary>
        /// The body is empty in this stub, so nothing is placed and nothing takes up spare room,
        /// unlike Unity, where a flexible space expands to fill the leftover space in its group.
        /// </summary>
        public static void FlexibleSpace() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { BeginHorizontal(GUIContent.none, GUIStyle.none, options); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(GUIContent.none, style, options); }
        public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(C(text), style, options); }
        public static void BeginHorizontal(Texture image, GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(C(image), style, options); }
        public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(content.text); GUILayoutUtility.BeginGroup(true, style, options); }
        public static void EndHorizontal() { GUILayoutUtility.EndGroup(); }
        public static void BeginVertical(params GUILayoutOption[] options) { BeginVertical(GUIContent.none, GUIStyle.none, options); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { BeginVertical(GUIContent.none, style, options); }
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { BeginVertical(C(text), style, options); }
        public static void BeginVertical(Texture image, GUIStyle style, params GUILayoutOption[] options) { BeginVertical(C(image), style, options); }
        public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(content.text); GUILayoutUtility.BeginGroup(false, style, options); }
        public static void EndVertical() { GUILayoutUtility.EndGroup(); }

        public static void BeginArea(Rect screenRect) { BeginArea(screenRect, GUIContent.none, GUIStyle.none); }
        public static void BeginArea(Rect screenRect, string text) { BeginArea(screenRect, C(text), GUIStyle.none); }
        public static void BeginArea(Rect screenRect, Texture image) { BeginArea(screenRect, C(image), GUIStyle.none); }
        public static void BeginArea(Rect screenRect, GUIContent content) { BeginArea(screenRect, content, GUIStyle.none); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect, GUIContent.none, style); }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { BeginArea(screenRect, C(text), style); }
        public static void BeginArea(Rect screenRect, Texture image, GUIStyle style) { BeginArea(screenRect, C(image), style); }
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { GUI.BeginGroup(screenRect, content, style); GUILayoutUtility.BeginWindow(); }
        public static void EndArea() { GUILayoutUtility.EndWindow(); GUI.EndGroup(); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, false, false, S.horizontalScrollbar, S.verticalScrollbar, S.scrollView, options); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, S.horizontalScrollbar, S.verticalScrollbar, S.scrollView, options); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, false, false, horizontalScrollbar, verticalScrollbar, S.scrollView, options); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return BeginScrollView(scrollPosition, false, false, S.horizontalScrollbar, S.verticalScrollbar, style); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, false, false, S.horizontalScrollbar, S.verticalScrollbar, style, options); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar, S.scrollView, options); }
        /// <summary>
        /// The alwaysShowHorizontal, alwaysShowVertical and both scrollbar-style arguments are
        /// ignored in this stub, unlike Unity, which uses them to force and draw the scrollbars.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
        {
            Rect r = R(GUIContent.none, background, options);
            // The content is laid out after this, its size not known yet: the position is only kept from going below 0.
            GUI.BeginScrollView(r, scrollPosition, new Rect(0f, 0f, float.PositiveInfinity, float.PositiveInfinity));
            GUILayoutUtility.BeginWindow();
            // Whatever GUI.BeginScrollView gives back is dropped, and the position passed in is
            // returned unchanged, unlike Unity, which returns the position as changed by the
            // user's scrolling.
            return scrollPosition;
        }
        public static void EndScrollView() { GUILayoutUtility.EndWindow(); GUI.EndScrollView(); }

        /// <summary>
        /// In this stub every Window overload ignores its layout options and passes the screen rect
        /// straight to GUI.Window, unlike Unity, whose layout window sizes itself from its contents
        /// and those options.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, C(text), S.window); }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, C(image), S.window); }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, content, S.window); }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, C(text), style); }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, C(image), style); }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, content, style); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Type.minHeight, minHeight); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Type.maxHeight, maxHeight); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchHeight, expand); }
    }
}
