// Stand-in for the Unity engine (the host): GUILayoutUtility. A simple layout: each group places
// its controls one after another (across or down), each as big as its style's estimate or its options.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUILayoutUtility
    {
        sealed class Group { public Vector2 origin, cursor, size; public bool horizontal; public float fixedWidth = -1, fixedHeight = -1; }

        static readonly Stack<Group> s_Groups = new Stack<Group>();
        static int s_Frame = -1;
        static Rect s_LastRect;

        static Group Current
        {
            get
            {
                if (s_Frame != Time.frameCount) { s_Groups.Clear(); s_Frame = Time.frameCount; }
                if (s_Groups.Count == 0) s_Groups.Push(new Group());
                return s_Groups.Peek();
            }
        }

        static Vector2 Apply(Vector2 size, GUIStyle style, GUILayoutOption[] options)
        {
            if (style != null && style.fixedWidth > 0) size.x = style.fixedWidth;
            if (style != null && style.fixedHeight > 0) size.y = style.fixedHeight;
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    // Options whose value is a bool, such as the expand width and height options,
                    // are skipped here, so nothing stretches to fill space; Unity's layout honours
                    // them.
                    if (o == null || o.value is bool) continue;
                    float v = (float)o.value;
                    switch (o.type)
                    {
                        case GUILayoutOption.Type.fixedWidth: size.x = v; break;
                        case GUILayoutOption.Type.fixedHeight: size.y = v; break;
                        case GUILayoutOption.Type.minWidth: size.x = Mathf.Max(size.x, v); break;
                        case GUILayoutOption.Type.maxWidth: size.x = Mathf.Min(size.x, v); break;
                        case GUILayoutOption.Type.minHeight: size.y = Mathf.Max(size.y, v); break;
                        case GUILayoutOption.Type.maxHeight: size.y = Mathf.Min(size.y, v); break;
                    }
                }
            return size;
        }

        internal static Rect Place(Vector2 size)
        {
            Group g = Current;
            Rect r = new Rect(g.origin.x + g.cursor.x, g.origin.y + g.cursor.y, size.x, size.y);
            // Controls sit edge to edge with no style margins or spacing between them, and the
            // rect is final at once in one pass; Unity first runs a layout event, during which the
            // rects it hands out are only placeholders.
            if (g.horizontal) { g.cursor.x += size.x; g.size.x = g.cursor.x; g.size.y = Mathf.Max(g.size.y, size.y); }
            else { g.cursor.y += size.y; g.size.y = g.cursor.y; g.size.x = Mathf.Max(g.size.x, size.x); }
            return s_LastRect = r;
        }

        internal static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options) { return Place(Apply(style.CalcSize(content), style, options)); }

        internal static void BeginGroup(bool horizontal, GUIStyle style, GUILayoutOption[] options)
        {
            Group p = Current;
            Vector2 fixedSize = Apply(new Vector2(-1, -1), style, options);
            s_Groups.Push(new Group { origin = p.origin + p.cursor, horizontal = horizontal, fixedWidth = fixedSize.x, fixedHeight = fixedSize.y });
        }

        internal static void EndGroup()
        {
            Group g = Current;
            if (s_Groups.Count > 1) s_Groups.Pop();
            Place(new Vector2(g.fixedWidth >= 0 ? g.fixedWidth : g.size.x, g.fixedHeight >= 0 ? g.fixedHeight : g.size.y));
        }

        internal static void BeginOnGUI() { if (Current != null) s_Groups.Clear(); }

        // An area, a window or a scroll view starts a layout of its own at its own origin.
        internal static void BeginWindow() { if (Current != null) s_Groups.Push(new Group()); }
        internal static void EndWindow() { if (Current != null && s_Groups.Count > 1) s_Groups.Pop(); }

        public static Rect GetRect(float width, float height) { return Place(new Vector2(width, height)); }
        public static Rect GetRect(float width, float height, GUIStyle style) { return Place(Apply(new Vector2(width, height), style, null)); }
        public static Rect GetRect(float width, float height, params GUILayoutOption[] options) { return Place(Apply(new Vector2(width, height), null, options)); }
        public static Rect GetRect(float width, float height, GUIStyle style, params GUILayoutOption[] options) { return Place(Apply(new Vector2(width, height), style, options)); }
        public static Rect GetRect(GUIContent content, GUIStyle style) { return Place(content, style, null); }
        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return Place(content, style, options); }
        /// <summary>
        /// The max width and height are ignored and the rect always takes the min size, while Unity
        /// can give a size anywhere between min and max.
        /// </summary>
        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight) { return Place(new Vector2(minWidth, minHeight)); }
        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style) { return Place(Apply(new Vector2(minWidth, minHeight), style, null)); }
        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, params GUILayoutOption[] options) { return Place(Apply(new Vector2(minWidth, minHeight), null, options)); }
        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style, params GUILayoutOption[] options) { return Place(Apply(new Vector2(minWidth, minHeight), style, options)); }
        public static Rect GetLastRect() { return s_LastRect; }
    }
}
