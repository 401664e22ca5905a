// Stand-in for the Unity engine (the host): AudioListener, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
    }
}
