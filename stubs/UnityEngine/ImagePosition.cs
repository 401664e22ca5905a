// Stand-in for the Unity engine (the host): ImagePosition.
namespace UnityEngine
{
    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
}
