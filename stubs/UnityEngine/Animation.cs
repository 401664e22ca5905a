// Stand-in for the Unity engine (the host): Animation, keeping the values that are set and simulating nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Named clip states; Play and CrossFade enable the asked state (and stop the others on its
    /// layer), nothing is sampled. A state plays until its clip's length has passed, unless it loops.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();
        private readonly Dictionary<AnimationState, float> started = new Dictionary<AnimationState, float>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public bool animatePhysics;
        public AnimationCullingType cullingType;

        public AnimationState this[string name]
        {
            get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
        }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

        private bool Running(AnimationState s)
        {
            float t;
            if (!s.enabled || !started.TryGetValue(s, out t)) return false;
            WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || s.length <= 0f || (Time.time - t) * Mathf.Abs(s.speed) < s.length;
        }
        public bool isPlaying { get { foreach (AnimationState s in states) if (Running(s)) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && Running(s); }

        private bool Start(AnimationState s, bool stopSameLayer)
        {
            if (s == null) return false;
            if (stopSameLayer) foreach (AnimationState o in states) if (o != s && o.layer == s.layer) o.enabled = false;
            s.enabled = true;
            s.weight = 1f;
            s.time = 0f;
            started[s] = Time.time;
            return true;
        }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation) { return Start(this[animation], true); }
        public bool Play(string animation, PlayMode mode) { return Start(this[animation], mode == PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(); }
        public void CrossFade(string animation) { Start(this[animation], true); }
        public void CrossFade(string animation, float fadeLength) { Start(this[animation], true); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Start(this[animation], mode == PlayMode.StopSameLayer); }
        public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { AnimationState s = this[animation]; Start(s, true); return s; }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return CrossFadeQueued(animation, fadeLength); }
        public AnimationState PlayQueued(string animation) { return CrossFadeQueued(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return CrossFadeQueued(animation); }
        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            if (!s.enabled) { s.enabled = true; started[s] = Time.time; }
            s.weight = targetWeight;
        }
        public void Stop() { foreach (AnimationState s in states) s.enabled = false; started.Clear(); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; started.Remove(s); } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
    }
}
