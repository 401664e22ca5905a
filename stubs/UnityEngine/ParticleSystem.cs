// Stand-in for the Unity engine (the host): ParticleSystem, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public ParticleSystemSimulationSpace simulationSpace;
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
