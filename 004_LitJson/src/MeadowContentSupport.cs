/*
 * Loads an asset bundle on demand when a position lies in a fixed x/z square, then swaps the
 * nearest terrain's data for a copy with three splat layers and computed blend weights, and spawns
 * a prefab at that terrain's center. EnsureReady is meant to be polled: the first call inside the
 * square requests the bundle and returns false, and later calls apply the content once the bundle
 * is available or give up after 20 seconds. Leaving the square clears the shared static flags and
 * destroys the spawned object, so re-entering starts over. TryGetPositionColor and ActiveZoneName
 * answer from the same square and the same request flag.
 */
using System;
using UnityEngine;

public static class MeadowContentSupport
{
    /// <summary>
    /// requested marks that a load was started; applied and failed are end states that stay set
    /// until the position leaves the square.
    /// </summary>
    private static bool requested;
    private static bool applied;
    private static bool failed;
    /// <summary>
    /// Real time ignores time scale, so the timeout still runs when the game is paused.
    /// </summary>
    private static float requestTime;
    private static GameObject instance;

    public static void Register(int version)
    {
        // An existing entry is kept, so repeated calls keep the first version.
        if (!AssetLoader.bundleVersions.ContainsKey("MeadowContent_16_00.resourceFile"))
            AssetLoader.bundleVersions.Add("MeadowContent_16_00.resourceFile", version);
    }

    public static bool IsCustomPosition(Vector3 position)
    {
        // Half-open ranges form a 512-unit square with y ignored; for example, x = 8704 is already
        // outside.
        return position.x >= 8192f && position.x < 8704f && position.z >= 0f && position.z < 512f;
    }

    public static bool EnsureReady(Vector3 position)
    {
        if (!IsCustomPosition(position))
        {
            requested = false;
            applied = false;
            failed = false;
            if (instance != null)
                UnityEngine.Object.Destroy(instance);
            instance = null;
            return true;
        }

        // After success or failure, this returns at once and never retries.
        if (applied || failed)
            return true;

        if (!requested)
        {
            requested = true;
            requestTime = Time.realtimeSinceStartup;
            AssetLoader.LoadBundleOnDemand("MeadowContent_16_00.resourceFile");
            Debug.Log("[FF-MEADOW] Preloading isolated zone content");
            // False tells the caller the content is not ready and it must call again.
            return false;
        }

        // The as cast yields null for anything that is not an AssetBundle, so the call falls
        // through to the timeout check and keeps waiting.
        AssetBundle bundle = AssetLoader.m_LoadWWWClasses["MeadowContent_16_00.resourceFile"] as AssetBundle;
        if (bundle != null)
        {
            try
            {
                Apply(bundle, position);
                applied = true;
            }
            catch (Exception ex)
            {
                Debug.LogError("[FF-MEADOW] Content apply failed; continuing without content: " + ex);
                failed = true;
            }
            return true;
        }

        if (Time.realtimeSinceStartup - requestTime > 20f)
        {
            Debug.LogError("[FF-MEADOW] Content timeout; continuing without content");
            failed = true;
            return true;
        }

        return false;
    }

    private static void Apply(AssetBundle bundle, Vector3 position)
    {
        Terrain terrain = FindTerrain(position);
        if (terrain == null)
            throw new InvalidOperationException("No loaded Terrain at 16,0");

        // Edits go to a copy, and both the terrain and its collider are pointed at it so drawing
        // and physics use the same data.
        TerrainData data = UnityEngine.Object.Instantiate(terrain.terrainData) as TerrainData;
        if (data == null)
            throw new InvalidOperationException("TerrainData clone failed");
        terrain.terrainData = data;
        TerrainCollider collider = terrain.GetComponent(typeof(TerrainCollider)) as TerrainCollider;
        if (collider != null) collider.terrainData = data;

        Texture2D baseTex = bundle.Load("MeadowSplatBase", typeof(Texture2D)) as Texture2D;
        Texture2D softTex = bundle.Load("MeadowSplatSoft", typeof(Texture2D)) as Texture2D;
        Texture2D earthTex = bundle.Load("MeadowSplatEarth", typeof(Texture2D)) as Texture2D;
        if (baseTex == null || softTex == null || earthTex == null)
            throw new InvalidOperationException("Meadow splat textures missing");

        // The slot order matches the weight channels in ApplySplatWeights: 0 base, 1 soft, 2
        // earth.
        SplatPrototype[] splats = new SplatPrototype[3];
        splats[0] = NewSplat(baseTex, 34f, 31f);
        splats[1] = NewSplat(softTex, 47f, 53f);
        splats[2] = NewSplat(earthTex, 45f, 45f);
        data.splatPrototypes = splats;
        ApplySplatWeights(data);

        GameObject prefab = bundle.Load("FFCustomZone_16_00", typeof(GameObject)) as GameObject;
        if (prefab == null)
            throw new InvalidOperationException("Custom content root missing");
        instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
        instance.name = "FFCustomZone_16_00_Runtime";
        Vector3 terrainPosition = terrain.transform.position;
        // The height is sampled at the normalized center (0.5, 0.5) and offset by the terrain's
        // own y.
        float centerY = terrainPosition.y + data.GetInterpolatedHeight(0.5f, 0.5f);
        instance.transform.position = new Vector3(terrainPosition.x + data.size.x * 0.5f, centerY, terrainPosition.z + data.size.z * 0.5f);
        instance.transform.rotation = Quaternion.identity;
        Debug.Log("[FF-MEADOW] Applied exact splats and custom content at " + instance.transform.position);
    }

    private static SplatPrototype NewSplat(Texture2D texture, float x, float y)
    {
        SplatPrototype splat = new SplatPrototype();
        splat.texture = texture;
        splat.tileSize = new Vector2(x, y);
        return splat;
    }

    private static Terrain FindTerrain(Vector3 position)
    {
        UnityEngine.Object[] terrains = UnityEngine.Object.FindObjectsOfType(typeof(Terrain));
        Terrain best = null;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < terrains.Length; i++)
        {
            Terrain terrain = terrains[i] as Terrain;
            if (terrain == null || terrain.terrainData == null)
                continue;
            // The center uses the full size vector, but only x and z are compared, as squared
            // distances.
            Vector3 center = terrain.transform.position + terrain.terrainData.size * 0.5f;
            float distance = (new Vector2(center.x, center.z) - new Vector2(position.x, position.z)).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = terrain;
            }
        }
        return best;
    }

    private static void ApplySplatWeights(TerrainData data)
    {
        int width = data.alphamapWidth;
        int height = data.alphamapHeight;
        float[,,] weights = new float[height, width, 3];
        for (int y = 0; y < height; y++)
        {
            // Maps one row or column wide use 0, which avoids dividing by zero.
            float v = height > 1 ? (float)y / (height - 1) : 0f;
            for (int x = 0; x < width; x++)
            {
                float u = width > 1 ? (float)x / (width - 1) : 0f;
                float noise = Mathf.PerlinNoise(u * 4.1f + 17f, v * 4.1f + 5f);
                float steepness = data.GetSteepness(u, v) / 90f;
                // Steepness in degrees is scaled by 90, so the earth layer stays at zero below
                // about 47.7°; at 60°, (0.667 − 0.53) × 3.2 ≈ 0.44.
                float steep = Mathf.Clamp01((steepness - 0.53f) * 3.2f);
                float soft = Mathf.Clamp01(0.28f + noise * 0.34f - steep * 0.30f);
                // The 0.04 floor keeps the total above zero before dividing. On flat ground with
                // noise 0.5, soft = 0.45, steep = 0 and grass = 0.55, so the total is 1.
                float grass = Mathf.Max(0.04f, 1f - soft - steep);
                float total = grass + soft + steep;
                weights[y, x, 0] = grass / total;
                weights[y, x, 1] = soft / total;
                weights[y, x, 2] = steep / total;
            }
        }
        // The weights start at the origin and cover the whole alphamap.
        data.SetAlphamaps(0, 0, weights);
    }

    public static bool TryGetPositionColor(Vector3 position, out Color fog, out Color sky, out Color light, out float depth)
    {
        if (!IsCustomPosition(position))
        {
            fog = Color.black;
            sky = Color.black;
            light = Color.black;
            depth = 0f;
            return false;
        }

        // Inside the square, these fixed values are returned for every position.
        fog = new Color(0.38f, 0.58f, 0.78f, 1f);
        sky = new Color(0.18f, 0.39f, 0.68f, 1f);
        light = new Color(0.96f, 0.95f, 0.86f, 1f);
        depth = 900f;
        return true;
    }

    public static string ActiveZoneName()
    {
        // The name is returned as soon as a load was requested, even while it is still pending or
        // after it failed.
        return requested ? "Debug1" : null;
    }
}
