// Stand-in for the Unity engine (the host): AudioSource, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }
}
