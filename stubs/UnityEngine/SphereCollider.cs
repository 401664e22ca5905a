// Stand-in for the Unity engine (the host): SphereCollider, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }
}
