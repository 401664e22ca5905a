// Stand-in for the Unity engine (the host): SplatPrototype, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class SplatPrototype
    {
        public Texture2D texture;
        public Texture2D normalMap;
        public Vector2 tileSize = new Vector2(15f, 15f);
        public Vector2 tileOffset;
    }
}
