// Stand-in for the Unity engine (the host): CombineInstance, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }
}
