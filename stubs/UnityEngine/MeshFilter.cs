// Stand-in for the Unity engine (the host): MeshFilter.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }
}
