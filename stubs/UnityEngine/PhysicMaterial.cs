// Stand-in for the Unity engine (the host): PhysicMaterial.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction;
        public float staticFriction;
    }
}
