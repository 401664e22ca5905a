// Stand-in for the Unity engine (the host): Terrain, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>Holds its terrain data; heights are read from the data, flat when there is none.</summary>
    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain;
        public TerrainData terrainData;
        public float basemapDistance = 1000f, heightmapPixelError = 5f, detailObjectDistance = 80f, treeCrossFadeLength = 5f, treeBillboardDistance = 50f;
        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null) return 0f;
            Vector3 local = worldPosition - transform.position;
            return terrainData.GetInterpolatedHeight(local.x / terrainData.size.x, local.z / terrainData.size.z);
        }
        public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom) { }
        public void Flush() { }
    }
}
