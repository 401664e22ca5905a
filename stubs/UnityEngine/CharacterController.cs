// Stand-in for the Unity engine (the host): CharacterController. Moves by exactly what it is told; the one thing
// that stops it is a terrain's ground (TerrainCollider): its capsule's bottom does not go below it, and then it
// reports a collision below. Nothing else blocks it.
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
            Vector3 p = transform.position + motion;
            collisionFlags = CollisionFlags.None;
            float bottom = center.y - height / 2f, ground;
            foreach (TerrainCollider t in Object.FindObjectsOfType(typeof(TerrainCollider)))
                if (t.Ground(p, out ground) && p.y + bottom < ground)
                {
                    p.y = ground - bottom;
                    collisionFlags = CollisionFlags.Below;
                }
            velocity = Time.deltaTime > 0 ? (p - transform.position) / Time.deltaTime : Vector3.zero;
            transform.position = p;
            isGrounded = collisionFlags != CollisionFlags.None;
            return collisionFlags;
        }
        public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime); return isGrounded; }
        public bool detectCollisions = true;
    }
}
