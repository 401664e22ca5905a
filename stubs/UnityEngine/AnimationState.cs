// Stand-in for the Unity engine (the host): AnimationState.
namespace UnityEngine
{
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;
        public float weight;
        public float speed = 1;
        public float time;
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
        public float length { get { return clip != null ? clip.length : 0; } }
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        /// <summary>
        /// Empty here, whereas Unity limits the state's animation to the given transform and its
        /// children.
        /// </summary>
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        public static implicit operator bool(AnimationState state) { return state != null; }
    }
}
