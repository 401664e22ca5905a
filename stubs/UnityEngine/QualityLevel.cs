// Stand-in for the Unity engine (the host): QualityLevel.
namespace UnityEngine
{
    public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }
}
