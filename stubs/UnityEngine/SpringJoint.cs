// Stand-in for the Unity engine (the host): SpringJoint.
namespace UnityEngine
{
    public class SpringJoint : Joint
    {
        public float spring;
        public float damper;
        public float minDistance;
        public float maxDistance;
    }
}
