// Stand-in for the Unity engine (the host): RaycastHit, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Vector2 textureCoord;
        public int triangleIndex;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
    }
}
