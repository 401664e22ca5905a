// Stand-in for the Unity engine (the host): Animation, keeping the values that are set and simulating nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public bool animatePhysics;
        public WrapMode wrapMode;
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name gets a new state with an empty clip here, unlike Unity, which
                // returns null, so Play with any name succeeds.
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip() };
                return s;
            }
        }
        public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.enabled; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            foreach (AnimationState o in states.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
            s.enabled = true; s.weight = 1; s.time = 0;
            return true;
        }
        /// <summary>
        /// This switches at once with no fade, unlike Unity, which blends over fadeLength.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Blend(string animation) { Blend(animation, 1, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
        public void Blend(string animation, float targetWeight, float fadeLength) { AnimationState s = this[animation]; s.enabled = targetWeight > 0; s.weight = targetWeight; }
        /// <summary>
        /// This plays at once, unlike Unity, which waits for the current animation to end.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { AnimationState s; if (states.TryGetValue(name, out s)) { s.enabled = false; s.time = 0; } }
        public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0; }
        public void Rewind(string name) { this[name].time = 0; }
        public void Sample() { }
        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
        public AnimationCullingType cullingType;
        public int GetClipCount() { return states.Count; }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { states.Remove(clipName); }
        public bool Play(PlayMode mode) { return Play(); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return CrossFadeQueued(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return CrossFadeQueued(animation); }
    }
}
