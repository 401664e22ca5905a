// Stand-in for the Unity engine (the host): RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        /// <summary>
        /// Gives the collider's own transform even when the collider has an attached rigidbody;
        /// Unity gives the rigidbody's transform in that case.
        /// </summary>
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Vector2 textureCoord;
        public int triangleIndex;
    }
}
