// Stand-in for the Unity engine (the host): BoxCollider; its one piece of physics is its top, which
// CharacterController stands on.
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
    }
}
