// Stand-in for the Unity engine (the host): Font. No glyphs are loaded.
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
