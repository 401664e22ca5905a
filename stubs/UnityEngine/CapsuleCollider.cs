// Stand-in for the Unity engine (the host): CapsuleCollider.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;
        // The box around the capsule: its height along its axis (0 x, 1 y, 2 z), its diameter across.
        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(2f * radius, 2f * radius, 2f * radius);
                size[direction] = Mathf.Max(height, 2f * radius);
                return WorldBox(center, size);
            }
        }
    }
}
