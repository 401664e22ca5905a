// Stand-in for the Unity engine (the host): Collider, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }
}
