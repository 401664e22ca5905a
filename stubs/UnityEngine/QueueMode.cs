using System.Collections.Generic;
using System.Collections;
// Stand-in for the Unity engine (the host): QueueMode.
namespace UnityEngine
{
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
}
