// Stand-in for the Unity engine (the host): ControllerColliderHit.
namespace UnityEngine
{
    public class ControllerColliderHit
    {
        /// <summary>
        /// These are writable fields here, whereas Unity exposes them as read-only properties.
        /// </summary>
        public CharacterController controller;
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public Vector3 moveDirection;
        public float moveLength;
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider ? collider.gameObject : null; } }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }
}
