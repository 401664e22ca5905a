// Stand-in for the Unity engine (the host): TrailRenderer.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time = 5;
        public float startWidth = 1;
        public float endWidth = 1;
        public bool autodestruct;
    }
}
