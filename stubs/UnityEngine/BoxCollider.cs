// Stand-in for the Unity engine (the host): BoxCollider; its one piece of physics is its top (unrotated), which
// CharacterController stands on.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The box's top when the point lies over the box; false when it lies outside, or the box is a trigger or off.
        internal bool Top(Vector3 point, out float y)
        {
            y = 0f;
            if (!enabled || isTrigger || !gameObject.activeInHierarchy) return false;
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2f;
            if (Mathf.Abs(point.x - c.x) > half.x || Mathf.Abs(point.z - c.z) > half.z) return false;
            y = c.y + half.y;
            return true;
        }
    }
}
