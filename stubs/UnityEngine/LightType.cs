// Stand-in for the Unity engine (the host): LightType.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2 }
}
