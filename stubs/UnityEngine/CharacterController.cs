// Stand-in for the Unity engine (the host): CharacterController, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>Moves its transform by the asked motion; nothing collides, so no flags are set and it is never grounded.</summary>
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public bool detectCollisions = true;
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
        public Vector3 velocity { get; private set; }
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }
        public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime); return false; }
    }
}
