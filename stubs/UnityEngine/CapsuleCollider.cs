// Stand-in for the Unity engine (the host): CapsuleCollider, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
    }
}
