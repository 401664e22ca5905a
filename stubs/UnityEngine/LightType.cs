// Stand-in for the Unity engine (the host): LightType, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }
}
