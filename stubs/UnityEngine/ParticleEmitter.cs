// Stand-in for the Unity engine (the host): ParticleEmitter. Keeps the values set and the particles emitted; moves none.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public float minSize = 0.1f, maxSize = 0.1f;
        public float minEnergy = 3, maxEnergy = 3;
        public float minEmission = 50, maxEmission = 50;
        public float emitterVelocityScale = 0.05f;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        public bool useWorldSpace = true;
        public Particle[] particles = new Particle[0];
        public int particleCount { get { return particles.Length; } }
        public void ClearParticles() { particles = new Particle[0]; }
        public void Emit() { Emit((int)Random.Range(minEmission, maxEmission)); }
        public void Emit(int count)
        {
            // Unity's emitter also adds rndVelocity to each particle; this stub ignores it.
            for (int i = 0; i < count; i++)
                Emit(transform.position, worldVelocity + transform.TransformDirection(localVelocity), Random.Range(minSize, maxSize), Random.Range(minEnergy, maxEnergy), Color.white);
        }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
        {
            System.Array.Resize(ref particles, particles.Length + 1);
            particles[particles.Length - 1] = new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color };
        }
        /// <summary>
        /// Rotation and angular velocity are dropped here; Unity's legacy emitter keeps them on the
        /// particle.
        /// </summary>
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity) { Emit(pos, velocity, size, energy, color); }
    }
}
