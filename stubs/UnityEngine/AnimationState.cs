// Stand-in for the Unity engine (the host): AnimationState, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>One clip's playing state in an Animation; time advances only when set.</summary>
    public class AnimationState
    {
        public string name = "";
        public AnimationClip clip;
        public WrapMode wrapMode;
        public int layer;
        public bool enabled;
        public float weight;
        public float speed = 1f;
        public float time;
        public AnimationBlendMode blendMode;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        public static implicit operator bool(AnimationState state) { return state != null; }
        public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
    }
}
