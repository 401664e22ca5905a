// Stand-in for the Unity engine (the host): AnimationEvent, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string data = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public string functionName = "";
        public float time;
        public AnimationState animationState;
    }
}
