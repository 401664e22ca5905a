// Stand-in for the Unity engine (the host): TextClipping.
namespace UnityEngine
{
    public enum TextClipping { Overflow, Clip }
}
