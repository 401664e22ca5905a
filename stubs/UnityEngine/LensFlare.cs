// Stand-in for the Unity engine (the host): LensFlare, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
        public Color color = Color.white;
    }
}
