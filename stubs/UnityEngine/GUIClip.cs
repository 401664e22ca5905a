// Stand-in for the Unity engine (the host): GUIClip.
namespace UnityEngine
{
    // Converts rects between the open group's coordinates and the screen's, by the origins of the
    // groups, scroll views, areas and windows open this frame.
    public static class GUIClip
    {
        public static Rect Unclip(Rect rect) { return new Rect(rect.position + GUI.ClipOffset, rect.size); }
        public static Rect Clip(Rect rect) { return new Rect(rect.position - GUI.ClipOffset, rect.size); }
    }
}
