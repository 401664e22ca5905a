// Stand-in for the Unity engine (the host): ParticleRenderer, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class ParticleRenderer : Renderer
    {
        public AnimationCurve widthCurve = new AnimationCurve(), heightCurve = new AnimationCurve(), rotationCurve = new AnimationCurve();
        public int uvAnimationXTile = 1, uvAnimationYTile = 1;
        public float uvAnimationCycles = 1f;
        public Rect[] uvTiles = new Rect[0];
        public float velocityScale, lengthScale, maxParticleSize = 0.25f;
        public ParticleRenderMode particleRenderMode;
    }
}
