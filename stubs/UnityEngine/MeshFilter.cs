// Stand-in for the Unity engine (the host): MeshFilter, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
    }
}
