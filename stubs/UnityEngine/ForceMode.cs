// Stand-in for the Unity engine (the host): ForceMode, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
}
