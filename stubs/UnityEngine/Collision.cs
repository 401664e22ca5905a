// Stand-in for the Unity engine (the host): Collision, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
    }
}
