using System.Collections.Generic;
using System.Collections;
// Stand-in for the Unity engine (the host): PlayMode.
namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
