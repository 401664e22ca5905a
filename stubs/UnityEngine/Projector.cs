// Stand-in for the Unity engine (the host): Projector, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public Material material;
        public float nearClipPlane = 0.1f, farClipPlane = 100f, fieldOfView = 60f, orthographicSize = 10f;
        public bool orthographic;
        public int ignoreLayers;
    }
}
