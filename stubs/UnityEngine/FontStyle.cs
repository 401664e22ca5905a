// Stand-in for the Unity engine (the host): FontStyle.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
