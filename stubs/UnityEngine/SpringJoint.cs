// Stand-in for the Unity engine (the host): SpringJoint. Its one rule, in the physics step (Pull): the connected body
// is pulled along so that the point where it was connected stays within maxDistance of the joint's anchor (a stiff
// spring; spring and damper are kept only).
namespace UnityEngine
{
    public class SpringJoint : Joint
    {
        public float spring;
        public float damper;
        public float minDistance;
        public float maxDistance;

        // The body held and its point (in its own space) that was at the anchor when the physics step first saw it.
        private Rigidbody m_Held;
        private Vector3 m_HeldPoint;

        internal static void Pull()
        {
            foreach (SpringJoint j in Object.FindObjectsOfType(typeof(SpringJoint)))
            {
                Vector3 anchor = j.transform.TransformPoint(j.anchor);
                if (j.connectedBody != j.m_Held)
                {
                    j.m_Held = j.connectedBody;
                    if (j.m_Held) j.m_HeldPoint = j.m_Held.transform.InverseTransformPoint(anchor);
                }
                if (!j.m_Held) continue;
                Vector3 gap = anchor - j.m_Held.transform.TransformPoint(j.m_HeldPoint);
                if (gap.magnitude > j.maxDistance) j.m_Held.transform.position += gap * (1f - j.maxDistance / gap.magnitude);
            }
        }
    }
}
