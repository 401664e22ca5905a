// Stand-in for the Unity engine (the host): SphereCollider, keeping the values that are set; its bounds hold the
// sphere, which the ray cast meets (Physics.Raycast).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
            }
        }

        // Where a ray from outside first meets the sphere: the distance along the ray and the normal there.
        internal override bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            Vector3 d = direction.normalized, to = b.center - origin;
            float along = Vector3.Dot(to, d), r = b.extents.x, across = to.sqrMagnitude - along * along;
            distance = along - Mathf.Sqrt(Mathf.Max(0f, r * r - across));
            normal = (origin + d * distance - b.center).normalized;
            return across <= r * r && to.sqrMagnitude > r * r && along > 0f;
        }
    }
}
