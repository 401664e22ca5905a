// Stand-in for the Unity engine (the host): TextureWrapMode, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
}
