using System.Collections.Generic;
using UnityEngine;

namespace CachedElements
{
    /// <summary>
    /// Button styles of the window toolkit, kept by key so that a window builds each style once.
    /// </summary>
    public class Buttons
    {
        public static Dictionary<string, GUIStyle> Dict = new Dictionary<string, GUIStyle>();

        public static bool IsLoaded = false;

        /// <summary>
        /// Builds the tab button styles the player inspect window reads from Dict (one per tab).
        /// </summary>
        public static void Load()
        {
            if (IsLoaded) return;

            for (int i = 0; i < 2; i++)
            {
                CreateButtonStyle(string.Format("tabButton_{0}", i), "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10,
                    Color.white, Color.white, Color.white, Color.white, Color.white, Color.white, TextAnchor.MiddleCenter, Fonts.GetRectOffset(Vector4.zero));
            }
            IsLoaded = true;
        }

        /// <summary>
        /// Returns the style kept under key, making it on first use from the normal, hover and
        /// active textures (an empty path leaves that state without one), the text colours of the
        /// six states, alignment and padding (none: upper left, the default padding).
        /// </summary>
        public static GUIStyle CreateButtonStyle(string key, string normal, string hover, string active, int fontSize,
            Color normalText, Color hoverText, Color activeText, Color onNormalText, Color onHoverText, Color onActiveText,
            TextAnchor alignment = TextAnchor.UpperLeft, RectOffset padding = null)
        {
            GUIStyle style;
            if (Dict.TryGetValue(key, out style)) return style;

            style = new GUIStyle();
            style.normal.background = LoadTexture(normal);
            style.hover.background = LoadTexture(hover);
            style.active.background = LoadTexture(active);
            style.fontSize = fontSize;
            style.normal.textColor = normalText;
            style.hover.textColor = hoverText;
            style.active.textColor = activeText;
            style.onNormal.textColor = onNormalText;
            style.onHover.textColor = onHoverText;
            style.onActive.textColor = onActiveText;
            style.alignment = alignment;
            if (padding != null) style.padding = padding;
            Dict[key] = style;
            return style;
        }

        /// <summary>
        /// Called when the dye window closes. No window of this client puts controls on a white
        /// list, so there is nothing to clear.
        /// </summary>
        public static void ClearWhiteListControls()
        {
        }

        private static Texture2D LoadTexture(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            return AssetLoader.LoadCustom(path, typeof(Texture2D), true, true) as Texture2D;
        }
    }
}
