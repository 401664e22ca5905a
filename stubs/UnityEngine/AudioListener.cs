// Stand-in for the Unity engine (the host): AudioListener.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }
}
