// Stand-in for the Unity engine (the host): GUIStyle. Sizes are a simple estimate from the text's length.
using System;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
        public RectOffset border = new RectOffset(), margin = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap, richText = true, stretchWidth = true, stretchHeight;
        public TextClipping clipping;
        public ImagePosition imagePosition;
        public Vector2 contentOffset, clipOffset;
        public float fixedWidth, fixedHeight;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
            onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
            border = Copy(other.border); margin = Copy(other.margin); padding = Copy(other.padding); overflow = Copy(other.overflow);
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
            clipping = other.clipping; imagePosition = other.imagePosition; contentOffset = other.contentOffset; clipOffset = other.clipOffset;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }
        static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, scaledBackgrounds = s.scaledBackgrounds, textColor = s.textColor }; }
        static RectOffset Copy(RectOffset r) { return new RectOffset(r.left, r.right, r.top, r.bottom); }

        /// <summary>
        /// Each read builds a new style, so a change made to it is not shared, whereas Unity
        /// returns one shared instance.
        /// </summary>
        public static GUIStyle none { get { return new GUIStyle(); } }

        // A style named by a string is looked up in the current skin.
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

        // The estimate: a character is half the font size wide, a line 1.2 font sizes high.
        float Em { get { return fontSize > 0 ? fontSize : 12; } }
        public float lineHeight { get { return Mathf.Round(Em * 1.2f); } }
        float CharWidth { get { return Em * 0.5f; } }
        public bool isHeightDependantOnWidth { get { return fixedHeight == 0 && wordWrap && imagePosition != ImagePosition.ImageOnly; } }

        static string Plain(string text) { return text ?? ""; }
        int Columns(string text) { int max = 0; foreach (string l in Plain(text).Split('\n')) max = Math.Max(max, l.Length); return max; }
        int Lines(string text, float width)
        {
            string[] lines = Plain(text).Split('\n');
            if (!wordWrap || width <= 0) return lines.Length;
            int n = 0, perLine = Math.Max(1, (int)(width / CharWidth));
            foreach (string l in lines) n += Math.Max(1, (l.Length + perLine - 1) / perLine);
            return n;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            // The width counts raw characters, not glyph widths from the font, so rich-text tags
            // and proportional text are measured by their plain length, unlike Unity, which
            // measures the rendered text.
            float w = Columns(content.text) * CharWidth, h = content.text.Length > 0 ? Lines(content.text, 0) * lineHeight : 0f;
            if (content.image != null && imagePosition != ImagePosition.TextOnly)
            {
                if (imagePosition == ImagePosition.ImageAbove) { w = Math.Max(w, content.image.width); h += content.image.height; }
                else { w += content.image.width; h = Math.Max(h, content.image.height); }
            }
            if (h == 0f) h = lineHeight;
            return new Vector2(fixedWidth > 0 ? fixedWidth : w + padding.horizontal, fixedHeight > 0 ? fixedHeight : h + padding.vertical);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0) return fixedHeight;
            float h = Lines(content.text, width - padding.horizontal) * lineHeight;
            if (content.image != null && imagePosition != ImagePosition.TextOnly) h = Math.Max(h, content.image.height);
            return h + padding.vertical;
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            maxWidth = CalcSize(content).x;
            int longestWord = 0;
            foreach (string w in Plain(content.text).Split(' ', '\n')) longestWord = Math.Max(longestWord, w.Length);
            minWidth = wordWrap ? longestWord * CharWidth + padding.horizontal : maxWidth;
        }

        public Vector2 CalcScreenSize(Vector2 contentSize) { return new Vector2(fixedWidth > 0 ? fixedWidth : contentSize.x + padding.horizontal, fixedHeight > 0 ? fixedHeight : contentSize.y + padding.vertical); }

        // Where the cursor stands before the character at cursorStringIndex.
        public Vector2 GetCursorPixelPosition(Rect position, GUIContent content, int cursorStringIndex)
        {
            string t = Plain(content.text);
            int i = Math.Max(0, Math.Min(cursorStringIndex, t.Length));
            int line = 0, col = 0;
            // Only '\n' starts a new line here, even with wordWrap on, so wrapped lines do not
            // move the cursor down as they do in Unity.
            for (int k = 0; k < i; k++) { if (t[k] == '\n') { line++; col = 0; } else col++; }
            return new Vector2(position.x + padding.left + col * CharWidth, position.y + padding.top + line * lineHeight);
        }

        public int GetCursorStringIndex(Rect position, GUIContent content, Vector2 cursorPixelPosition)
        {
            string[] lines = Plain(content.text).Split('\n');
            int line = Mathf.Clamp((int)((cursorPixelPosition.y - position.y - padding.top) / lineHeight), 0, lines.Length - 1);
            int col = Mathf.Clamp(Mathf.RoundToInt((cursorPixelPosition.x - position.x - padding.left) / CharWidth), 0, lines[line].Length);
            int index = col;
            for (int k = 0; k < line; k++) index += lines[k].Length + 1;
            return index;
        }

        // Drawing renders nothing; a drawn text is recorded.
        public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
        public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { GUI.Record(text); }
        public void Draw(Rect position, Texture image, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { GUI.Record(content.text); GUI.Place(content, position); }
        public void Draw(Rect position, GUIContent content, int controlID) { GUI.Record(content.text); GUI.Place(content, position); }
        public void Draw(Rect position, GUIContent content, int controlID, bool on) { GUI.Record(content.text); GUI.Place(content, position); }
        public void DrawCursor(Rect position, GUIContent content, int controlID, int character) { }
        public void DrawWithTextSelection(Rect position, GUIContent content, int controlID, int firstSelectedCharacter, int lastSelectedCharacter) { GUI.Record(content.text); }

        public override string ToString() { return string.Format("GUIStyle '{0}'", name); }
    }
}
