using System.Collections.Generic;
using System.Collections;
// Stand-in for the Unity engine (the host): Light, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1;
        public float range = 10;
        public float spotAngle = 30;
        public int cullingMask = -1;
        public LightShadows shadows;
        public float shadowStrength = 1f, shadowObjectSizeBias, shadowConstantBias;
    }
}
