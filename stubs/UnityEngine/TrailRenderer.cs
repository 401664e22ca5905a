// Stand-in for the Unity engine (the host): TrailRenderer, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time = 5f, startWidth = 1f, endWidth = 1f;
        public bool autodestruct;
    }
}
