/*
 * Switches the scene into a space view while the avatar stands at a space position and a moon
 * marker object exists, and puts it back otherwise. Tick is called repeatedly with the camera and
 * avatar. It records the camera's far clip, layer cull distances, fog and ambient light, then
 * widens the far plane with distance, keeps the sky shells centred on the camera, swaps the moon
 * surface to a copied material and keeps large water and terrain hidden. Begin writes the recorded
 * values back. All state is static, so one camera at a time owns the effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NebulaPlanetPresentation {
    /// <summary>
    /// Camera whose settings were recorded. Null means nothing is applied, which makes Begin return
    /// at once.
    /// </summary>
    private static cnPlayerCamera owner;
    private static float savedFar;
    private static float[] savedCull;
    private static bool savedFog;
    private static Color savedAmbient;
    /// <summary>
    /// Maps each hidden renderer to its enabled state when first seen, so restoring returns it to
    /// that state rather than simply to true.
    /// </summary>
    private static Dictionary<Renderer, bool> hiddenWater =
        new Dictionary<Renderer, bool>();
    private static Dictionary<Terrain, bool> hiddenTerrain =
        new Dictionary<Terrain, bool>();
    private static GameObject marker;
    /// <summary>
    /// Far plane last written by Tick. A different value on the camera means something else changed
    /// it, so Tick records savedFar and savedCull again.
    /// </summary>
    private static float appliedFar;
    private static Transform[] shells;
    private static Vector3[] shellScales;
    private static Renderer moon;
    private static Material moonOriginal;
    private static Material moonReadable;
    /// <summary>
    /// Realtime after which HideNeighborWater may scan the scene again. Zero forces a scan on the
    /// next call.
    /// </summary>
    private static float nextScan;

    /// <summary>
    /// Undoes the space view. While owner is set, fog, ambient light and the enabled states of the
    /// hidden objects are written back on every call.
    /// </summary>
    public static void Begin(cnPlayerCamera view, Transform avatar) {
        if (owner == null) {
            return;
        }
        RenderSettings.fog = savedFog;
        RenderSettings.ambientLight = savedAmbient;
        foreach (KeyValuePair<Renderer, bool> item in hiddenWater) {
            if (item.Key != null) {
                item.Key.enabled = item.Value;
            }
        }
        foreach (KeyValuePair<Terrain, bool> item in hiddenTerrain) {
            if (item.Key != null) {
                item.Key.enabled = item.Value;
            }
        }
        // If the same camera is still in space with a marker, only fog, ambient and the hidden
        // objects are restored and the rest stays applied. The dictionaries are kept, so the next
        // HideNeighborWater call hides the same objects again.
        if (owner == view && avatar != null && marker != null &&
            Zone160DongRootSupport.IsSpacePosition(avatar.position)) {
            return;
        }
        owner.camera.farClipPlane = savedFar;
        owner.camera.layerCullDistances = savedCull;
        if (shells != null) {
            for (int index = 0; index < shells.Length; index++) {
                if (shells[index] != null) {
                    // Shells go back to zero local position and their recorded scale.
                    shells[index].localPosition = Vector3.zero;
                    shells[index].localScale = shellScales[index];
                }
            }
        }
        owner = null;
        marker = null;
        shells = null;
        hiddenWater.Clear();
        hiddenTerrain.Clear();
        nextScan = 0f;
        // The original material goes back only if a copy was made. The copy is destroyed because
        // Tick created it with new Material.
        if (moon != null && moonReadable != null) {
            moon.sharedMaterial = moonOriginal;
        }
        if (moonReadable != null) {
            UnityEngine.Object.Destroy(moonReadable);
        }
        moon = null;
        moonOriginal = null;
        moonReadable = null;
        NebulaSanctumRendererSupport.ReleaseSky();
    }

    public static void Tick(cnPlayerCamera view, Transform avatar) {
        bool inSpace = view != null && avatar != null &&
            Zone160DongRootSupport.IsSpacePosition(avatar.position);
        if (inSpace && marker == null) {
            marker = GameObject.Find("NS_SphericalMoon_400_v1");
        }
        // Leaving space or losing the marker calls Begin with a null view, which never matches
        // owner, so a full restore happens.
        if (!inSpace || marker == null) {
            Begin(null, null);
            return;
        }
        // Settings are recorded again when the camera changes or something other than Tick changed
        // its far plane.
        if (owner != view || view.camera.farClipPlane != appliedFar) {
            owner = view;
            savedFar = view.camera.farClipPlane;
            savedCull = view.camera.layerCullDistances;
        }
        float distance = Vector3.Distance(view.transform.position,
                                          marker.transform.position);
        GameObject space = GameObject.Find("NS_SpaceSystem_v1");
        if (space != null) {
            // With the space system present, distance grows to the farthest edge of either body,
            // measured as centre distance plus radius, so both bodies fit inside the far plane.
            for (int body = 0; body < NebulaSpaceDefinition.BodyCount; body++) {
                distance = Mathf.Max(distance,
                    Vector3.Distance(view.transform.position,
                                     NebulaSpaceDefinition.Center(body)) +
                    NebulaSpaceDefinition.Radius(body));
            }
        }
        // Scale never drops below 1. For example, distance 2000 gives scale 3024/1008 = 3 and a
        // far plane of 1320*3+256 = 4216. The 3200 floor holds until distance passes about 1224.
        float scale = Mathf.Max(1f, (distance + 1024f) / 1008f);
        appliedFar = Mathf.Max(3200f, 1320f * scale + 256f);
        // Only layer 0's cull distance is raised, and on a copy, so savedCull stays as recorded
        // for restoring.
        float[] culling = (float[])savedCull.Clone();
        culling[0] = appliedFar;
        view.camera.layerCullDistances = culling;
        view.camera.farClipPlane = appliedFar;
        // Shells are looked up once under the marker's parent. Missing ones stay null in the array
        // and are skipped.
        if (shells == null) {
            Transform sky = marker.transform.parent.Find("NS_NebulaSkyVolume");
            if (sky != null) {
                string[] names = new string[] { "NS_PanoramaShell",
                    "NS_HighResolutionStarShell",
                    "NS_CloudLayer_A", "NS_CloudLayer_B", "NS_CloudLayer_C",
                    "NS_CloudLayer_D", "NS_TwinkleLayer_A", "NS_TwinkleLayer_B" };
                shells = new Transform[names.Length];
                shellScales = new Vector3[names.Length];
                for (int index = 0; index < names.Length; index++) {
                    shells[index] = sky.Find(names[index]);
                    if (shells[index] != null) {
                        shellScales[index] = shells[index].localScale;
                    }
                }
            }
        }
        if (shells != null) {
            for (int index = 0; index < shells.Length; index++) {
                if (shells[index] == null) {
                    continue;
                }
                // Each shell follows the camera and grows with scale, so it keeps surrounding the
                // view as the far plane widens.
                shells[index].position = view.transform.position;
                shells[index].localScale = shellScales[index] * scale;
            }
        }
        // Current fog and ambient are recorded before being overridden. Ambient is floored per
        // channel, so (0.2, 0.5, 0.1) becomes (0.38, 0.5, 0.48) with alpha 1.
        savedFog = RenderSettings.fog;
        savedAmbient = RenderSettings.ambientLight;
        RenderSettings.fog = false;
        RenderSettings.ambientLight = new Color(
            Mathf.Max(savedAmbient.r, 0.38f),
            Mathf.Max(savedAmbient.g, 0.4f),
            Mathf.Max(savedAmbient.b, 0.48f), 1f);
        // The copy with render queue 2000 is made only when both the surface and the panorama
        // shell have renderers. Otherwise moon stays null and the lookup repeats next tick.
        if (moon == null) {
            Transform surface = marker.transform.parent.Find("NS_MoonSurface");
            Transform panorama = marker.transform.parent.Find(
                "NS_NebulaSkyVolume/NS_PanoramaShell");
            if (surface != null && panorama != null &&
                surface.renderer != null && panorama.renderer != null) {
                moon = surface.renderer;
                moonOriginal = moon.sharedMaterial;
                moonReadable = new Material(moonOriginal);
                moonReadable.name = "NS_ReadableRegolith";
                moonReadable.mainTexture = moonOriginal.mainTexture;
                moonReadable.mainTextureScale = moonOriginal.mainTextureScale;
                moonReadable.mainTextureOffset = moonOriginal.mainTextureOffset;
                moonReadable.renderQueue = 2000;
                moon.sharedMaterial = moonReadable;
            }
        }
        HideNeighborWater();
        NebulaSanctumRendererSupport.TickSky(marker.transform.parent,
                                             view.camera, distance);
    }

    /// <summary>
    /// Scans at most once per realtime second, but disables every recorded renderer and terrain on
    /// each call, so anything that turns them back on is overridden by the next tick.
    /// </summary>
    private static void HideNeighborWater() {
        if (Time.realtimeSinceStartup >= nextScan) {
            nextScan = Time.realtimeSinceStartup + 1f;
            UnityEngine.Object[] terrains = UnityEngine.Object.FindObjectsOfType(
                typeof(Terrain));
            for (int index = 0; index < terrains.Length; index++) {
                Terrain terrain = (Terrain)terrains[index];
                // Every terrain in the scene is recorded, with no position check, keeping its
                // enabled state from the first time it is seen.
                if (!hiddenTerrain.ContainsKey(terrain)) {
                    hiddenTerrain.Add(terrain, terrain.enabled);
                }
            }
            UnityEngine.Object[] renderers = UnityEngine.Object.FindObjectsOfType(
                typeof(Renderer));
            for (int index = 0; index < renderers.Length; index++) {
                Renderer renderer = (Renderer)renderers[index];
                // Skinned, particle and already recorded renderers are skipped.
                if (renderer is SkinnedMeshRenderer ||
                    renderer is ParticleRenderer || hiddenWater.ContainsKey(renderer)) {
                    continue;
                }
                Material material = renderer.sharedMaterial;
                if (material == null || material.shader == null) {
                    continue;
                }
                string shader = material.shader.name.ToLowerInvariant();
                Vector3 size = renderer.bounds.size;
                // A renderer qualifies if its shader name contains water in any case, or if its
                // bounds form a broad flat slab such as 500 by 2 by 500.
                bool massiveSurface = size.x >= 200f && size.z >= 200f &&
                                      size.y < 10f;
                if (shader.IndexOf("water") < 0 && !massiveSurface) {
                    continue;
                }
                // Renderers centred where IsCustomPosition holds are left visible.
                if (Zone160DongRootSupport.IsCustomPosition(
                        renderer.bounds.center)) {
                    continue;
                }
                hiddenWater.Add(renderer, renderer.enabled);
            }
        }
        foreach (KeyValuePair<Renderer, bool> item in hiddenWater) {
            if (item.Key != null) {
                item.Key.enabled = false;
            }
        }
        foreach (KeyValuePair<Terrain, bool> item in hiddenTerrain) {
            if (item.Key != null) {
                item.Key.enabled = false;
            }
        }
    }
}
