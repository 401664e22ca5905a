// Stand-in for the Unity engine (the host): GUIClip.
namespace UnityEngine
{
    public sealed class GUIClip
    {
        public static Rect Unclip(Rect rect) { return new Rect(rect.position + GUI.ClipOffset, rect.size); }
        public static Rect Clip(Rect absoluteRect) { return new Rect(absoluteRect.position - GUI.ClipOffset, absoluteRect.size); }
    }
}
