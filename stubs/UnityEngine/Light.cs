// Stand-in for the Unity engine (the host): Light, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
