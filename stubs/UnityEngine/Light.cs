// Stand-in for the Unity engine (the host): Light, keeping the values that are set and simulating nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f, range = 10f, spotAngle = 30f;
        public Color color = Color.white;
        public LightShadows shadows;
        public float shadowStrength = 1f, shadowObjectSizeBias, shadowConstantBias;
        public int cullingMask = -1;
    }
}
