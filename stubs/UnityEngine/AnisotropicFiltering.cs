// Stand-in for the Unity engine (the host): AnisotropicFiltering, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
}
