// Stand-in for the Unity engine (the host): MovieTexture, keeping the values that are set and simulating nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class MovieTexture : Texture
    {
        public AudioClip audioClip;
        public bool isPlaying { get; private set; }
        public bool isReadyToPlay { get { return true; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
