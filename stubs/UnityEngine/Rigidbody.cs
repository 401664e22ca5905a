// Stand-in for the Unity engine (the host): Rigidbody, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}
