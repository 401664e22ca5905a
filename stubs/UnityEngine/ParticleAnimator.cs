// Stand-in for the Unity engine (the host): ParticleAnimator, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class ParticleAnimator : Component
    {
        public Vector3 worldRotationAxis, localRotationAxis, rndForce, force;
        public float sizeGrow, damping = 1f;
        public bool doesAnimateColor = true, autodestruct;
        public Color[] colorAnimation = new Color[5];
    }
}
