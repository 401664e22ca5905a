// Stand-in for the Unity engine (the host): MeshCollider; a ray cast meets its mesh's triangles (Physics.Raycast,
// Collider.Raycast).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        // Where a ray from outside first meets the front of one of its mesh's triangles (through its position, rotation
        // and scale): the distance along the ray and the triangle's normal. A ray that passes by the sphere around its
        // mesh's bounds meets none.
        internal override bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            if (sharedMesh == null) return false;
            Vector3 from = transform.InverseTransformPoint(origin), step = transform.InverseTransformPoint(origin + direction.normalized) - from;
            Vector3 to = sharedMesh.bounds.center - from;
            if ((to - step * Mathf.Max(0f, Vector3.Dot(to, step) / step.sqrMagnitude)).sqrMagnitude > sharedMesh.bounds.extents.sqrMagnitude) return false;
            Vector3[] v = sharedMesh.vertices;
            int[] t = sharedMesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = v[t[i]], e1 = v[t[i + 1]] - a, e2 = v[t[i + 2]] - a, p = Vector3.Cross(step, e2), s = from - a, q = Vector3.Cross(s, e1);
                float det = Vector3.Dot(e1, p);
                if (det <= 0f) continue; // its back, or edge on
                float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(step, q) / det, along = Vector3.Dot(e2, q) / det;
                if (u < 0f || w < 0f || u + w > 1f || along <= 0f || along >= distance) continue;
                distance = along;
                normal = transform.TransformDirection(Vector3.Cross(e1, e2)).normalized;
            }
            return normal != Vector3.zero;
        }
    }
}
