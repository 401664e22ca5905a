// Stand-in for the Unity engine (the host): AudioClip, keeping the values that are set and simulating nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }
}
