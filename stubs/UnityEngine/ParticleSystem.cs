// Stand-in for the Unity engine (the host): ParticleSystem, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public int simulationSpace;
    }
}
