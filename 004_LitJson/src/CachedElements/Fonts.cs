using System.Collections.Generic;
using UnityEngine;

namespace CachedElements
{
    /// <summary>
    /// Text styles of the window toolkit, kept by key so that a window builds each style once.
    /// </summary>
    public class Fonts
    {
        public static Dictionary<string, GUIStyle> Dict = new Dictionary<string, GUIStyle>();

        public static bool IsLoaded = false;

        /// <summary>
        /// Builds the shared label styles the inspect panels read from Dict.
        /// </summary>
        public static void Load()
        {
            if (IsLoaded) return;

            CreateTextStyle("leftLabel_01", 10, Color.white, TextAnchor.MiddleLeft, GetRectOffset(Vector4.zero));
            CreateTextStyle("centerLabel_01", 10, Color.white, TextAnchor.MiddleCenter, GetRectOffset(Vector4.zero));
            IsLoaded = true;
        }

        /// <summary>
        /// Returns the style kept under key, making it on first use: a word-wrapped label of the
        /// given size, colour (in every state), alignment and padding.
        /// </summary>
        public static GUIStyle CreateTextStyle(string key, int fontSize, Color color, TextAnchor alignment, RectOffset padding)
        {
            GUIStyle style;
            if (Dict.TryGetValue(key, out style)) return style;

            style = new GUIStyle();
            style.fontSize = fontSize;
            style.alignment = alignment;
            style.padding = padding;
            style.wordWrap = true;
            style.normal.textColor = color;
            style.hover.textColor = color;
            style.active.textColor = color;
            Dict[key] = style;
            return style;
        }

        /// <summary>
        /// x, y, z, w = left, right, top, bottom, rounded to whole pixels.
        /// </summary>
        public static RectOffset GetRectOffset(Vector4 offset)
        {
            return new RectOffset(Mathf.RoundToInt(offset.x), Mathf.RoundToInt(offset.y), Mathf.RoundToInt(offset.z), Mathf.RoundToInt(offset.w));
        }
    }
}
