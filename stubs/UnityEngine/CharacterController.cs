// Stand-in for the Unity engine (the host): CharacterController. Moves by exactly what it is told (nothing blocks it).
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float height = 2;
        public float radius = 0.5f;
        public Vector3 center;
        public float slopeLimit = 45;
        public float stepOffset = 0.3f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            collisionFlags = CollisionFlags.None;
            isGrounded = false;
            return collisionFlags;
        }
        public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime); return isGrounded; }
        public bool detectCollisions = true;
    }
}
