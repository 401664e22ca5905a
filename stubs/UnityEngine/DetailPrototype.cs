// Stand-in for the Unity engine (the host): DetailPrototype, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class DetailPrototype
    {
        public GameObject prototype;
        public Texture2D prototypeTexture;
        public float minWidth = 1f, maxWidth = 2f, minHeight = 1f, maxHeight = 2f;
        public Color healthyColor = Color.white, dryColor = Color.white;
        public bool usePrototypeMesh;
    }
}
