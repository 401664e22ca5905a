// Stand-in for the Unity engine (the host): Animation, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
    }
}
