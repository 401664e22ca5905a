// Stand-in for the Unity engine (the host): QueueMode, keeping the values that are set and simulating nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
}
