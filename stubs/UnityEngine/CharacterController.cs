// Stand-in for the Unity engine (the host): CharacterController. Moves by exactly what it is told; what stops it is
// the ground below: a terrain's (TerrainCollider), and the top of a box (BoxCollider, not a trigger) that it comes
// onto from above or within a step: its capsule's bottom does not go below it, and then it reports a collision below
// and sends OnControllerColliderHit for the collider it stands on. Nothing else blocks it. It meets triggers: each
// physics step, a controller whose bounds come to meet a trigger collider's bounds sends OnTriggerEnter, and when
// they part OnTriggerExit, to the scripts of both objects (each given the other's collider).
using System.Collections.Generic;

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
        public override Bounds bounds { get { return WorldBox(center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius)); } }

        // Where a ray from outside (not from its surface) first meets the capsule (center, radius and height in its
        // transform's frame): its side around the axis, else the sphere of the end it comes in at; the distance along the
        // ray and the normal.
        internal override bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Vector3 from = transform.InverseTransformPoint(origin), step = transform.InverseTransformPoint(origin + direction.normalized) - from;
            Vector3 d = step.normalized, axis = Vector3.up * Mathf.Max(0f, height - 2f * radius), low = center - axis * 0.5f, o = from - low;
            float aa = axis.sqrMagnitude, ad = Vector3.Dot(axis, d), ao = Vector3.Dot(axis, o), k = aa - ad * ad;
            float b = aa * Vector3.Dot(d, o) - ao * ad, c = aa * o.sqrMagnitude - ao * ao - radius * radius * aa;
            float t = k > 0f ? (-b - Mathf.Sqrt(b * b - k * c)) / k : float.NegativeInfinity, y = ao + t * ad;
            Vector3 end = y > 0f && y < aa ? low + axis * (y / aa) : y <= 0f ? low : low + axis;
            if (!(y > 0f && y < aa)) { o = from - end; b = Vector3.Dot(d, o); t = -b - Mathf.Sqrt(b * b - o.sqrMagnitude + radius * radius); }
            distance = t / step.magnitude;
            normal = transform.TransformDirection((from + d * t - end) / radius);
            return t > 1e-4f;
        }

        // The trigger colliders each controller is inside, from the last physics step.
        private static Dictionary<CharacterController, List<Collider>> s_Inside = new Dictionary<CharacterController, List<Collider>>(ReferenceEqualityComparer.Instance);

        // The physics step's trigger rule, after FixedUpdate. A trigger switched off or destroyed while met sends nothing.
        internal static void Triggers()
        {
            Dictionary<CharacterController, List<Collider>> now = new Dictionary<CharacterController, List<Collider>>(ReferenceEqualityComparer.Instance);
            Object[] controllers = Object.FindObjectsOfType(typeof(CharacterController));
            Collider[] all = controllers.Length > 0 ? (Collider[])Object.FindObjectsOfType(typeof(Collider)) : new Collider[0];
            foreach (CharacterController c in controllers)
            {
                if (!c.enabled) continue;
                List<Collider> was, inside = new List<Collider>();
                if (!s_Inside.TryGetValue(c, out was)) was = new List<Collider>();
                now[c] = inside;
                Bounds b = c.bounds;
                foreach (Collider t in all)
                    if (t.isTrigger && t.enabled && t.gameObject != c.gameObject && t.bounds.Intersects(b)) inside.Add(t);
                foreach (Collider t in inside)
                    if (!was.Contains(t)) Meet(c, t, "OnTriggerEnter");
                foreach (Collider t in was)
                    if (t && t.isTrigger && t.enabled && t.gameObject.activeInHierarchy && !inside.Contains(t)) Meet(c, t, "OnTriggerExit");
            }
            s_Inside = now;
        }

        private static void Meet(CharacterController c, Collider trigger, string message)
        {
            trigger.gameObject.SendMessage(message, c, SendMessageOptions.DontRequireReceiver);
            c.gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
        }
    }
}
