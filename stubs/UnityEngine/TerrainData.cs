// Stand-in for the Unity engine (the host): TerrainData, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>Heights (0..1 of size.y), splat alphamaps and detail layers kept as set.</summary>
    public class TerrainData : Object
    {
        private float[,] heights = new float[1, 1];
        private float[,,] alphamaps = new float[1, 1, 1];
        private readonly System.Collections.Generic.Dictionary<int, int[,]> details = new System.Collections.Generic.Dictionary<int, int[,]>();
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public int heightmapWidth { get { return heights.GetLength(1); } }
        public int heightmapHeight { get { return heights.GetLength(0); } }
        public int heightmapResolution { get { return heightmapWidth; } set { heights = new float[value, value]; } }
        public int alphamapWidth { get { return alphamaps.GetLength(1); } }
        public int alphamapHeight { get { return alphamaps.GetLength(0); } }
        public int alphamapLayers { get { return alphamaps.GetLength(2); } }
        public int alphamapResolution { get { return alphamapWidth; } set { alphamaps = new float[value, value, alphamapLayers]; } }
        public int detailWidth = 1, detailHeight = 1;
        public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
        public DetailPrototype[] detailPrototypes = new DetailPrototype[0];
        public Texture2D lightmap;
        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            float[,] r = new float[height, width];
            for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = heights[yBase + y, xBase + x];
            return r;
        }
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            int h = values.GetLength(0), w = values.GetLength(1);
            if (heights.GetLength(0) < yBase + h || heights.GetLength(1) < xBase + w)
            {
                float[,] n = new float[System.Math.Max(heights.GetLength(0), yBase + h), System.Math.Max(heights.GetLength(1), xBase + w)];
                for (int y = 0; y < heights.GetLength(0); y++) for (int x = 0; x < heights.GetLength(1); x++) n[y, x] = heights[y, x];
                heights = n;
            }
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) heights[yBase + y, xBase + x] = values[y, x];
        }
        // The older engine's terrain patch as a mesh: a grid over the heights xBase..xBase+width-1,
        // yBase..yBase+height-1, in the terrain's local space.
        public void GetSubMesh(int xBase, int yBase, int width, int height, Mesh mesh)
        {
            float cellX = size.x / System.Math.Max(1, heightmapWidth - 1), cellZ = size.z / System.Math.Max(1, heightmapHeight - 1);
            Vector3[] v = new Vector3[width * height];
            Vector2[] uv = new Vector2[width * height];
            int[] t = new int[System.Math.Max(0, (width - 1) * (height - 1) * 6)];
            for (int y = 0, k = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    v[y * width + x] = new Vector3((xBase + x) * cellX, heights[yBase + y, xBase + x] * size.y, (yBase + y) * cellZ);
                    uv[y * width + x] = new Vector2((xBase + x) * cellX / size.x, (yBase + y) * cellZ / size.z);
                    if (x + 1 < width && y + 1 < height)
                    {
                        int i = y * width + x;
                        t[k++] = i; t[k++] = i + width; t[k++] = i + 1;
                        t[k++] = i + 1; t[k++] = i + width; t[k++] = i + width + 1;
                    }
                }
            mesh.Clear();
            mesh.vertices = v;
            mesh.uv = uv;
            mesh.triangles = t;
            mesh.RecalculateBounds();
        }
        public float GetInterpolatedHeight(float x, float y)
        {
            int w = heightmapWidth - 1, h = heightmapHeight - 1;
            float fx = Mathf.Clamp01(x) * w, fy = Mathf.Clamp01(y) * h;
            int x0 = (int)fx, y0 = (int)fy, x1 = System.Math.Min(x0 + 1, w), y1 = System.Math.Min(y0 + 1, h);
            float tx = fx - x0, ty = fy - y0;
            float a = Mathf.Lerp(heights[y0, x0], heights[y0, x1], tx), b = Mathf.Lerp(heights[y1, x0], heights[y1, x1], tx);
            return Mathf.Lerp(a, b, ty) * size.y;
        }
        /// <summary>
        /// This always returns 0 here, while Unity works out the slope at that point in degrees.
        /// </summary>
        public float GetSteepness(float x, float y) { return 0f; }
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] r = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) for (int l = 0; l < alphamapLayers; l++) r[j, i, l] = alphamaps[y + j, x + i, l];
            return r;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int h = map.GetLength(0), w = map.GetLength(1), l = map.GetLength(2);
            if (alphamaps.GetLength(0) < y + h || alphamaps.GetLength(1) < x + w || alphamaps.GetLength(2) != l) alphamaps = new float[System.Math.Max(alphamaps.GetLength(0), y + h), System.Math.Max(alphamaps.GetLength(1), x + w), l];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) for (int k = 0; k < l; k++) alphamaps[y + j, x + i, k] = map[j, i, k];
        }
        /// <summary>
        /// The position and size arguments are ignored. A stored layer comes back whole and as the
        /// same array, while Unity returns a new copy of the requested region. A layer that was
        /// never set gives zeros of the requested size.
        /// </summary>
        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer) { int[,] d; return details.TryGetValue(layer, out d) ? d : new int[height, width]; }
        /// <summary>
        /// This keeps the caller's array itself and ignores xBase and yBase, while Unity copies the
        /// values into the layer at that offset.
        /// </summary>
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details) { this.details[layer] = details; }
        /// <summary>
        /// resolutionPerPatch is ignored here, unlike Unity, which uses it to size the detail
        /// patches.
        /// </summary>
        public void SetDetailResolution(int detailResolution, int resolutionPerPatch) { detailWidth = detailHeight = detailResolution; }
    }
}
