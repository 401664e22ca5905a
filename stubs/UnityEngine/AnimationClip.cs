using System.Collections.Generic;
// Stand-in for the Unity engine (the host): AnimationClip.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public float frameRate = 30;
        public WrapMode wrapMode;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }
}
