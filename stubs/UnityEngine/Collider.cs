using System.Collections.Generic;
using System.Collections;
// Stand-in for the Unity engine (the host): Collider, keeping the values that are set; its bounds are the world box
// around its shape (each collider type gives its shape), which the trigger rule (CharacterController) meets, and a ray
// cast against it meets its shape.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = (Rigidbody)t.GetComponent(typeof(Rigidbody)); if (r) return r; } return null; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        // The world box around a local box of the collider's object (its corners through position, rotation, scale).
        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
        }
        // Where a ray meets the collider's shape (the shapes that Physics.Raycast meets along any ray give it).
        internal virtual bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal) { distance = 0f; normal = Vector3.zero; return false; }
        // The ray cast against this collider alone: where the ray meets its shape within the distance.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            float along = 0f;
            Vector3 normal = Vector3.zero;
            bool hit = enabled && Cast(ray.origin, ray.direction, out along, out normal) && along <= distance;
            hitInfo = hit ? new RaycastHit { point = ray.origin + ray.direction.normalized * along, normal = normal, distance = along, collider = this } : default(RaycastHit);
            return hit;
        }
    }
}
