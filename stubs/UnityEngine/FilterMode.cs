// Stand-in for the Unity engine (the host): FilterMode.
namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
}
