// Stand-in for the Unity engine (the host): Renderer, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }
}
