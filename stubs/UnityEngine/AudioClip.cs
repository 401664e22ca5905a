using System.Collections.Generic;
// Stand-in for the Unity engine (the host): AudioClip.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public int samples;
        public int channels = 1;
        public int frequency = 44100;
        public bool isReadyToPlay = true;
    }
}
