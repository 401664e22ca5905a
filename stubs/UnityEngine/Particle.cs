// Stand-in for the Unity engine (the host): Particle.
namespace UnityEngine
{
    public struct Particle
    {
        public Vector3 position;
        public Vector3 velocity;
        public float energy;
        public float startEnergy;
        public float size;
        public float rotation;
        public float angularVelocity;
        public Color color;
    }
}
