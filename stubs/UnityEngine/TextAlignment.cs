// Stand-in for the Unity engine (the host): TextAlignment.
namespace UnityEngine
{
    public enum TextAlignment { Left, Center, Right }
}
