// Stand-in for the Unity engine (the host): TerrainCollider, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;
    }
}
