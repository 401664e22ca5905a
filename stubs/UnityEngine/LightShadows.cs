// Stand-in for the Unity engine (the host): LightShadows, keeping the values that are set and simulating nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }
}
