// Stand-in for the Unity engine (the host): LensFlare.
namespace UnityEngine
{
    public class LensFlare : Behaviour
    {
        public Flare flare;
        public float brightness = 1;
        public Color color = Color.white;
    }
}
