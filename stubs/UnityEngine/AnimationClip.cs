// Stand-in for the Unity engine (the host): AnimationClip.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public float frameRate = 30;
        public WrapMode wrapMode;
    }
}
