// Stand-in for the Unity engine (the host): GUISkin. A skin's art is not loaded; a style the skin
// lacks is made blank on first look-up and kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUISkin : Object
    {
        public Font font;
        public GUIStyle box = Named("box"), label = Named("label"), textField = Named("textfield"), textArea = Named("textarea"),
            button = Named("button"), toggle = Named("toggle"), window = Named("window"),
            horizontalSlider = Named("horizontalslider"), horizontalSliderThumb = Named("horizontalsliderthumb"),
            verticalSlider = Named("verticalslider"), verticalSliderThumb = Named("verticalsliderthumb"),
            horizontalScrollbar = Named("horizontalscrollbar"), horizontalScrollbarThumb = Named("horizontalscrollbarthumb"),
            horizontalScrollbarLeftButton = Named("horizontalscrollbarleftbutton"), horizontalScrollbarRightButton = Named("horizontalscrollbarrightbutton"),
            verticalScrollbar = Named("verticalscrollbar"), verticalScrollbarThumb = Named("verticalscrollbarthumb"),
            verticalScrollbarUpButton = Named("verticalscrollbarupbutton"), verticalScrollbarDownButton = Named("verticalscrollbardownbutton"),
            scrollView = Named("scrollview");
        public GUIStyle[] customStyles = new GUIStyle[0];
        public GUISettings settings = new GUISettings();

        static GUIStyle Named(string n) { return new GUIStyle { name = n }; }

        IEnumerable<GUIStyle> All()
        {
            yield return box; yield return label; yield return textField; yield return textArea; yield return button; yield return toggle; yield return window;
            yield return horizontalSlider; yield return horizontalSliderThumb; yield return verticalSlider; yield return verticalSliderThumb;
            yield return horizontalScrollbar; yield return horizontalScrollbarThumb; yield return horizontalScrollbarLeftButton; yield return horizontalScrollbarRightButton;
            yield return verticalScrollbar; yield return verticalScrollbarThumb; yield return verticalScrollbarUpButton; yield return verticalScrollbarDownButton;
            yield return scrollView;
            if (customStyles != null) foreach (GUIStyle s in customStyles) yield return s;
        }

        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle s in All())
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        /// <summary>
        /// A name the skin lacks makes a blank style that is appended to customStyles and found by
        /// later look-ups; Unity instead logs a warning and returns the skin's error style without
        /// adding one.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s != null) return s;
            s = new GUIStyle { name = styleName ?? "" };
            Array.Resize(ref customStyles, customStyles.Length + 1);
            customStyles[customStyles.Length - 1] = s;
            return s;
        }

        public IEnumerator<GUIStyle> GetEnumerator() { return All().GetEnumerator(); }
    }
}
