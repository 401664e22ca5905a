// Stand-in for the Unity engine (the host): SkinnedMeshRenderer.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
        public bool skinNormals = true;
        public SkinQuality quality;
    }
}
