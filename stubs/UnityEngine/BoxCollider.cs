// Stand-in for the Unity engine (the host): BoxCollider; its physics: its top, which CharacterController stands on,
// and the ray cast meeting it (Physics.Raycast).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return WorldBox(center, size); } }

        // The box's top when the point lies over the box; false when it lies outside, or the box is a trigger or off.
        internal bool Top(Vector3 point, out float y)
        {
            Bounds box = bounds;
            y = box.max.y;
            return enabled && !isTrigger && gameObject.activeInHierarchy
                && Mathf.Abs(point.x - box.center.x) <= box.extents.x && Mathf.Abs(point.z - box.center.z) <= box.extents.z;
        }

        // Where a ray from outside (not from its surface) first enters the box (through its position, rotation and
        // scale): the distance along the ray and the face's normal.
        internal override bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 from = transform.InverseTransformPoint(origin) - center;
            Vector3 step = transform.InverseTransformPoint(origin + direction.normalized) - center - from;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) * 0.5f;
                if (step[i] == 0f) { if (Mathf.Abs(from[i]) > half) return false; continue; }
                float t1 = (-half - from[i]) / step[i], t2 = (half - from[i]) / step[i];
                if (Mathf.Min(t1, t2) > near) { near = Mathf.Min(t1, t2); normal = Vector3.zero; normal[i] = step[i] > 0f ? -1f : 1f; }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (near <= 0f || near > far) return false;
            distance = near;
            normal = transform.TransformDirection(normal);
            return true;
        }
    }
}
