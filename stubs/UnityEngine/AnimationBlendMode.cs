// Stand-in for the Unity engine (the host): AnimationBlendMode.
namespace UnityEngine
{
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
}
