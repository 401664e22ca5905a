// Stand-in for the Unity engine (the host): SkinnedMeshRenderer, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public bool skinNormals = true;
        public SkinQuality quality;
        public bool updateWhenOffscreen;
    }
}
