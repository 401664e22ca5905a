// Stand-in for the Unity engine (the host): AnimationBlendMode, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum AnimationBlendMode { Blend, Additive }
}
