// Stand-in for the Unity engine (the host): FilterMode, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
}
