// Stand-in for the Unity engine (the host): QualityLevel, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
}
