// Stand-in for the Unity engine (the host): CharacterController. Moves by exactly what it is told; what stops it is
// the ground below: a terrain's (TerrainCollider), and the top of a box (BoxCollider, not a trigger) that it comes
// onto from above or within a step: its capsule's bottom does not go below it, and then it reports a collision below
// and sends OnControllerColliderHit for the collider it stands on. Nothing else blocks it.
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
            float bottom = center.y - height / 2f, ground, foot = transform.position.y + bottom;
            Collider under = null;
            foreach (TerrainCollider t in Object.FindObjectsOfType(typeof(TerrainCollider)))
                if (t.Ground(p, out ground) && p.y + bottom < ground)
                {
                    p.y = ground - bottom;
                    under = t;
                }
            foreach (BoxCollider b in Object.FindObjectsOfType(typeof(BoxCollider)))
                if (b.Top(p, out ground) && p.y + bottom < ground && foot + stepOffset >= ground)
                {
                    p.y = ground - bottom;
                    under = b;
                }
            if (under != null) collisionFlags = CollisionFlags.Below;
            velocity = Time.deltaTime > 0 ? (p - transform.position) / Time.deltaTime : Vector3.zero;
            transform.position = p;
            isGrounded = collisionFlags != CollisionFlags.None;
            if (under != null)
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { controller = this, collider = under, point = new Vector3(p.x, p.y + bottom, p.z), normal = Vector3.up, moveDirection = motion.normalized, moveLength = motion.magnitude }, SendMessageOptions.DontRequireReceiver);
            return collisionFlags;
        }
        public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime); return isGrounded; }
        public bool detectCollisions = true;
    }
}
