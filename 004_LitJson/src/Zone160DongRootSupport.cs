/*
 * Mounts a prefab root from a loaded resource bundle over an authored terrain once the player
 * enters a fixed world region. Tick is polled with the player position, and all progress lives in
 * shared static fields. Entering starts a timer, and each Tick retries until both the bundle and
 * the terrain exist. The prefab is then instantiated at the terrain and handed to the optional
 * renderer. A failed attempt is retried after a two-second pause, and EndSpaceVisit destroys the
 * instance and clears every flag.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class Zone160DongRootSupport
{
    private const string DongBundleName = "DongResources_16_00.resourceFile";
    private const string RootName = "FFCustomZone_16_00";
    private const string TerrainName = "Terrain_16_00";
    private const float TimeoutSeconds = 20.0f;
    /// <summary>
    /// applied together with a live instance means mounted. failed and enterTime implement the
    /// retry pause, and enterTime also starts the 20-second wait warning.
    /// </summary>
    private static bool applied = false;
    private static bool failed = false;
    private static bool inCustomZone = false;
    private static float enterTime = 0.0f;
    private static GameObject instance = null;

    /// <summary>
    /// 32*256=8192 and 36*256=9216, so x must be in [8192, 9216) and z in [0, 1024).
    /// </summary>
    public static bool IsCustomPosition(Vector3 position)
    {
        return position.x >= 32.0f * 256.0f && position.x < 36.0f * 256.0f
            && position.z >= 0.0f && position.z < 4.0f * 256.0f;
    }

    public static void Tick(Vector3 position)
    {
        // IsSpacePosition is true for any position once inCustomZone is set, so the zone stays
        // active until EndSpaceVisit resets it.
        if (!IsSpacePosition(position))
        {
            if (inCustomZone)
            {
                ResetRuntime();
            }
            return;
        }

        if (!inCustomZone)
        {
            inCustomZone = true;
            enterTime = Time.realtimeSinceStartup;
        }

        // Unity's null check also catches an instance destroyed elsewhere, which leads to a
        // remount.
        if (applied && instance != null)
        {
            return;
        }

        applied = false;
        // enterTime was reset at the failure, so this waits two seconds after that failure.
        if (failed && Time.realtimeSinceStartup - enterTime < 2.0f)
        {
            return;
        }

        failed = false;
        AssetBundle bundle = GetDongBundle();
        Terrain terrain = FindAuthoredTerrain();
        if (bundle == null || terrain == null)
        {
            // FailOpen resets enterTime, so the warning repeats about every 20 seconds while
            // polling continues.
            if (Time.realtimeSinceStartup - enterTime > TimeoutSeconds)
            {
                FailOpen(bundle == null ? "normal DongResources_16_00 bundle was not mounted" : "authored Terrain_16_00 was not found");
            }
            return;
        }

        try
        {
            GameObject source = bundle.Load(RootName, typeof(GameObject)) as GameObject;
            if (source == null)
            {
                throw new InvalidOperationException("FFCustomZone_16_00 is missing from DongResources_16_00");
            }

            instance = UnityEngine.Object.Instantiate(source) as GameObject;
            if (instance == null)
            {
                throw new InvalidOperationException("FFCustomZone_16_00 instantiation failed");
            }

            instance.name = RootName + "_Runtime";
            // The root is aligned to the terrain's origin with identity rotation.
            instance.transform.position = terrain.transform.position;
            instance.transform.rotation = Quaternion.identity;
            // Both calls look up the same type and method, so when it exists Attach runs twice on
            // this root.
            TryAttachNebulaRenderer(instance);
            NebulaSanctumFirstPassBridge.Attach(instance);
            applied = true;
            Debug.Log("[FF-ZONE-16-00] Dong props/effects root instantiated after authored map");
        }
        catch (Exception error)
        {
            // A partly built instance is destroyed and the retry pause starts now.
            if (instance != null)
            {
                UnityEngine.Object.Destroy(instance);
            }
            instance = null;
            failed = true;
            enterTime = Time.realtimeSinceStartup;
            Debug.LogError("[FF-ZONE-16-00] Dong root failed; retrying in 2 seconds: " + error);
        }
    }

    private static void TryAttachNebulaRenderer(GameObject root)
    {
        try
        {
            Type renderer = Type.GetType("NebulaSanctumRendererSupport, Assembly-CSharp");
            if (renderer == null)
            {
                Debug.LogWarning("[FF-ZONE-16-00] optional Nebula Reborn renderer type was not found");
                return;
            }
            MethodInfo attach = renderer.GetMethod(
                "Attach",
                BindingFlags.Static | BindingFlags.Public
            );
            if (attach == null)
            {
                Debug.LogWarning("[FF-ZONE-16-00] optional Nebula Reborn renderer entry point was not found");
                return;
            }
            attach.Invoke(null, new object[] { root });
        }
        catch (Exception error)
        {
            Debug.LogWarning("[FF-ZONE-16-00] optional Nebula Reborn renderer failed open: " + error);
        }
    }

    private static AssetBundle GetDongBundle()
    {
        // Returns null when the name is absent or the stored value is not an AssetBundle.
        if (!AssetLoader.m_LoadWWWClasses.Contains(DongBundleName))
        {
            return null;
        }
        object value = AssetLoader.m_LoadWWWClasses[DongBundleName];
        return value as AssetBundle;
    }

    private static Terrain FindAuthoredTerrain()
    {
        // GameObject.Find sees only active objects. The scan below is the fallback, and both paths
        // require terrainData.
        GameObject terrainObject = GameObject.Find(TerrainName);
        if (terrainObject != null)
        {
            Terrain namedTerrain = terrainObject.GetComponent(typeof(Terrain)) as Terrain;
            if (namedTerrain != null && namedTerrain.terrainData != null)
            {
                return namedTerrain;
            }
        }
        UnityEngine.Object[] terrains = UnityEngine.Object.FindObjectsOfType(typeof(Terrain));
        for (int i = 0; i < terrains.Length; i++)
        {
            Terrain candidate = terrains[i] as Terrain;
            if (candidate != null && candidate.name == TerrainName && candidate.terrainData != null)
            {
                return candidate;
            }
        }
        return null;
    }

    private static void FailOpen(string reason)
    {
        enterTime = Time.realtimeSinceStartup;
        Debug.LogWarning("[FF-ZONE-16-00] Still waiting: " + reason + "; mounting automatically when ready");
    }

    private static void ResetRuntime()
    {
        if (instance != null)
        {
            UnityEngine.Object.Destroy(instance);
        }
        instance = null;
        applied = false;
        failed = false;
        inCustomZone = false;
        enterTime = 0.0f;
    }

    public static string ActiveZoneName()
    {
        // Non-null only while the zone is latched active.
        return inCustomZone ? "KND Moon Base" : null;
    }

    public static bool IsSpacePosition(Vector3 position)
    {
        return IsCustomPosition(position) || inCustomZone;
    }

    public static void EndSpaceVisit()
    {
        ResetRuntime();
    }
}
