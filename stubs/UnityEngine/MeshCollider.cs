// Stand-in for the Unity engine (the host): MeshCollider, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }
}
