// Stand-in for the Unity engine (the host): Keyframe, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }
}
