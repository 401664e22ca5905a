// Stand-in for the Unity engine (the host): ParticleEmitter, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>Counts emitted particles; none move or die.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        public float emitterVelocityScale = 0.05f;
        public bool useWorldSpace = true;
        public bool enabled = true;
        public int particleCount { get; private set; }
        public void Emit() { particleCount += (int)minEmission; }
        public void Emit(int count) { particleCount += count; }
        public void ClearParticles() { particleCount = 0; }
    }
}
