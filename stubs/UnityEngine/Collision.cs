// Stand-in for the Unity engine (the host): Collision.
namespace UnityEngine
{
    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider ? collider.gameObject : null; } }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }
}
