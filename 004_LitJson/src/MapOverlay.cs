/*
 * Applies a per-cell JSON overlay, parsed with LitJson, to a loaded map cell whose root object is
 * named by a prefix. The overlay's ops delete, move or add child objects addressed by index paths,
 * and further sections edit terrain heights, splat, grass, layer order, a lightmap flatten mask,
 * shadow, collision and visibility lists, and environment settings. ApplyForDong reads the text
 * from a loaded bundle or, in editor mode, over HTTP, and ApplyTextRoutine runs the stages as a
 * coroutine with per-frame time caps. The prep step sets static state (the noshadow set,
 * handled-shadow set and editor record) that the ops and the tail then read. Two passes must
 * therefore not interleave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// All state is static, so at most one overlay pass should be in progress at a time.
/// </summary>
public static class MapOverlay
{
    /// <summary>
    /// IsObstacleProp needs both the larger horizontal size and the height to reach these values.
    /// </summary>
    public const float ObstacleMinFootprint = 8.0f;      // metres
    public const float ObstacleMinHeight    = 4.0f;      // metres
    private const float kColliderTimePerFrame = 0.0020f; // per-frame cap for the chunked baked-collider reader (~2 ms)
    private const float kOpTimePerFrame       = 0.0020f; // per-frame cap for the chunked op-applier (~2 ms)
    /// <summary>
    /// With one stripe, the stripe height equals h. For h=512 the whole alphamap goes through a
    /// single SetAlphamaps call with no yield in between.
    /// </summary>
    private const int   kSplatStripes         = 1;       // stripes per SetAlphamaps

    /// <summary>
    /// When true, ApplyForDong fetches over HTTP and applies in one frame, and each pass builds an
    /// EditorOverlayRecord. Deletes and hides only deactivate, and the collider and baked-collider
    /// handling is skipped.
    /// </summary>
    public static bool  EditorMode               = false;
    /// <summary>
    /// GetExtEnv rejects coordinates outside 0..15, so each key is unique in 0..255. For example,
    /// cell (3,2) maps to key 35.
    /// </summary>
    private static readonly Dictionary<int, ExtEnv> s_extEnv = new Dictionary<int, ExtEnv>();   // x + 16*y -> env
    /// <summary>
    /// Keyed by prefix. The tail of an editor-mode pass stores its record here and replaces any
    /// earlier record for that prefix.
    /// </summary>
    public static Dictionary<string, EditorOverlayRecord> EditorRecords = new Dictionary<string, EditorOverlayRecord>();
    /// <summary>
    /// Every write to the record checks for null, because outside editor mode this stays null.
    /// </summary>
    private static EditorOverlayRecord s_curRec  = null; // record being built during the current apply pass
    /// <summary>
    /// A prefix maps to false from MarkResolving until the non-editor path of ApplyForDong sets it
    /// to true. An absent key also counts as unresolved, and DeferredSplat waits on this.
    /// </summary>
    private static Dictionary<string, bool> s_resolved = new Dictionary<string, bool>();
    /// <summary>
    /// EditorSharedReady checks these names and PreloadSharedBundles loads them. A name that
    /// AssetLoader.bundleVersions does not list is ignored by both.
    /// </summary>
    public static readonly string[] EditorSharedBundles = new string[] {
        "Tutorial.resourceFile", "CharacterCreation.resourceFile", "CharacterSelection.resourceFile",
        "World_shared_part1.resourceFile", "World_shared_part2.resourceFile", "World_shared_part3.resourceFile",
        "World_shared_part4.resourceFile", "World_shared_part5.resourceFile", "Freearea_shared.resourceFile",
        "Effects.resourceFile", "NpcTexture.resourceFile", "CharTexture.resourceFile" };
    /// <summary>
    /// EnsureManifest fills this from the overlay manifest, and RegisterOverlayDong creates it on
    /// demand and adds to it.
    /// </summary>
    private static Dictionary<string, bool> s_dongsWithOverlay = null;   // null = manifest not yet resolved
    /// <summary>
    /// Set before the first load request is made. Every later call returns at once, even while
    /// those loads are still running or if they failed.
    /// </summary>
    private static bool s_sharedMountStarted = false;
    /// <summary>
    /// Mesh-filter transforms that EnsureAllPropsSolid must not give a collider. ApplyNoCollision
    /// rebuilds it from scratch in the tail of each pass.
    /// </summary>
    private static readonly Dictionary<Transform, bool> s_noCollider = new Dictionary<Transform, bool>();
    /// <summary>
    /// Ids from the document's noshadow array, or null when the array is absent. It is reset in the
    /// prep step so the ops of a pass see only that document's list.
    /// </summary>
    private static Dictionary<string, bool> s_noShadowSet       = null;
    /// <summary>
    /// Ids whose shadow a move or add op has already handled. ApplyNoShadow skips these so the same
    /// prop is not healed a second time.
    /// </summary>
    private static Dictionary<string, bool> s_opShadowHandled   = null;
    /// <summary>
    /// The delete op queues objects here, and ApplyTextRoutine moves them into its own list after
    /// every op.
    /// </summary>
    private static readonly List<GameObject> s_pendingDestroy = new List<GameObject>();
    /// <summary>
    /// Single-entry cache for DongTerrain. It is only replaced when a different root is asked for,
    /// or when the cached terrain has been destroyed.
    /// </summary>
    private static Transform s_terrainCacheRoot = null;
    private static Terrain   s_terrainCache     = null;

    /// <summary>
    /// Mirrors what one editor-mode pass read from the document: ids as strings, and live
    /// transforms for moved and added objects.
    /// </summary>
    public class EditorOverlayRecord                      // records intent, never writes assets
    {
        /// <summary>
        /// The decoded mask buffer exactly as it was passed to LightmapShadows, stored together
        /// with its size and multiplier.
        /// </summary>
        public byte[] lmflat;
        public int lmflatW;
        public int lmflatH;
        public bool envSet;
        public int envWeather;
        public float envWSizeRand;
        public int envWTex;
        public bool envBloomSet;
        public bool envAmbLightSet;
        public bool envGradeSet;
        public float envGTintAmt;
        public float envGVig;
        public int envFxType;
        public List<Transform> trs = new List<Transform>();      // transform-edit targets
        public List<string> deleted = new List<string>();
        /// <summary>
        /// added, addedSrc and addedAsset are parallel lists, one entry per add op. The source-id
        /// or asset entry is null for whichever form the op did not use.
        /// </summary>
        public List<Transform> added = new List<Transform>();
        public List<string> addedSrc = new List<string>();
        public List<string> addedAsset = new List<string>();
        public List<string> noShadow = new List<string>();
        public List<string> noCollision = new List<string>();
        public List<string> hidden = new List<string>();
        /// <summary>
        /// Each array holds the string members of one group. Groups with fewer than two string
        /// members are never stored.
        /// </summary>
        public List<string[]> groups = new List<string[]>();
        public float lmflatMul = 1f;
        /// <summary>
        /// The [a, b] pairs that were actually swapped, in the order they were applied.
        /// </summary>
        public List<int[]> layerSwaps = new List<int[]>();
        public UnityEngine.Color envFog = UnityEngine.Color.gray;
        public UnityEngine.Color envSky = UnityEngine.Color.white;
        public UnityEngine.Color envLight = UnityEngine.Color.white;
        public float envDepth = 1f;
        public float envWSpeed = 2f;
        public float envWAmount = 40f;
        public float envWSize = 0.15f;
        public string envWTexName = "";
        public float envBloom = 1.5f;
        public UnityEngine.Color envBloomColor = UnityEngine.Color.white;
        public UnityEngine.Color envAmbLight = UnityEngine.Color.black;
        public float envGSat = 1f;
        public float envGCon = 1f;
        public float envGBri = 1f;
        public float envGVigSoft = 0.5f;
        public UnityEngine.Color envGTint = UnityEngine.Color.white;
        public float[] envFxP = new float[4];
        public UnityEngine.Color envFxCol = UnityEngine.Color.white;
    }

    /// <summary>
    /// Per-cell extended environment that ApplyEnv stores in s_extEnv. Its defaults equal the env
    /// defaults of EditorOverlayRecord.
    /// </summary>
    public class ExtEnv                  // rich env/weather fields
    {
        public int wType;
        public float wSizeRand;
        public int wTex;
        public bool bloomSet;
        public bool ambSet;
        public bool gradeSet;
        public float gTintAmt;
        public float gVig;
        public int fxType;
        public float wSpeed = 2f;
        public float wAmount = 40f;
        public float wSize = 0.15f;
        /// <summary>
        /// Built by WeatherTexPath. It is empty when no texture name was given.
        /// </summary>
        public string wTexPath = "";
        public float bloom = 1.5f;
        public UnityEngine.Color bloomColor = UnityEngine.Color.white;
        public UnityEngine.Color amb = UnityEngine.Color.black;
        public float gSat = 1f;
        public float gCon = 1f;
        public float gBri = 1f;
        public float gVigSoft = 0.5f;
        public UnityEngine.Color gTint = UnityEngine.Color.white;
        /// <summary>
        /// Up to four parameters from the fx "p" array. Positions the array does not cover stay 0.
        /// </summary>
        public float[] fxP = new float[4];
        public UnityEngine.Color fxCol = UnityEngine.Color.white;
    }

    /// <summary>
    /// Signature for the anonymous stages passed to SafeStep.
    /// </summary>
    private delegate void Step();

    /// <summary>
    /// Returns null both for coordinates outside 0..15 and for cells whose overlay set no env.
    /// </summary>
    public static ExtEnv GetExtEnv(int x, int y)
    {
        if (x < 0 || y < 0 || x >= 16 || y >= 16)
            return null;
        ExtEnv e;
        return s_extEnv.TryGetValue(x + 16 * y, out e) ? e : null;
    }

    public static void MarkResolving(string prefix) { if (prefix != null) { s_resolved[prefix] = false; } }
    /// <summary>
    /// True only after the prefix was explicitly marked resolved. A null or unknown prefix gives
    /// false.
    /// </summary>
    public static bool IsOverlayResolved(string prefix) { bool b; return prefix != null && s_resolved.TryGetValue(prefix, out b) && b; }

    /// <summary>
    /// Walks from t itself up through its parents and returns the first name that starts with
    /// "Map_", or null if none does.
    /// </summary>
    public static string FindDongPrefix(Transform t)
    {
        for (Transform p = t; p != null; p = p.parent)
        {
            if (p.name != null && p.name.StartsWith("Map_"))
                return p.name;
        }
        return null;
    }

    /// <summary>
    /// False while the version table is missing or any listed shared bundle is not yet loaded.
    /// Bundles the table does not list do not block.
    /// </summary>
    public static bool EditorSharedReady()
    {
        if (AssetLoader.bundleVersions == null)
            return false;
        for (int i = 0; i < EditorSharedBundles.Length; i++)
        {
            string name = EditorSharedBundles[i];
            if (AssetLoader.bundleVersions.ContainsKey(name) && !AssetLoader.IsWWWLoaded(name))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Non-editor path: reads the overlay from a loaded bundle and runs ApplyTextRoutine, then the
    /// collider pass, then a deferred shadow run. Editor path: fetches the JSON over HTTP and
    /// applies it in one call.
    /// </summary>
    public static IEnumerator ApplyForDong(int x, int y)
    {
        string prefix = DongLoader.GetPrefix(x, y);
        if (!EditorMode)
        {
            DongProfiler.Begin("ov:read");
            string text = ReadOverlayText(prefix);
            DongProfiler.End();
            if (text != null)
            {
                IEnumerator it;
                // This is a plain text search run before parsing. Any occurrence of the quoted key
                // anywhere in the text triggers the shared-bundle preload that asset adds may
                // need.
                if (text.IndexOf("\"asset\"") >= 0)
                {
                    DongProfiler.Begin("ov:shared-bundles");
                    it = PreloadSharedBundles();
                    while (it.MoveNext()) yield return it.Current;
                    DongProfiler.End();
                }
                // If no object carries the prefix name, nothing is applied, but the prefix is
                // still marked resolved below.
                GameObject dong = GameObject.Find(prefix);
                if (dong != null)
                {
                    // Starts collecting shadow work before the ops. RunDeferred is only started
                    // after the ops and the collider pass have finished.
                    LightmapShadows.BeginDeferred();
                    it = ApplyTextRoutine(dong.transform, text, prefix);
                    while (it.MoveNext()) yield return it.Current;
                    DongProfiler.Begin("ov:colliders");
                    // Runs after ApplyTextRoutine, which yields a frame after destroying deleted
                    // props, so those props are gone before coverage is tested.
                    IEnumerator solid = EnsureAllPropsSolid(dong.transform);
                    while (solid.MoveNext()) yield return solid.Current;
                    DongProfiler.End();
                    // RunDeferred is started on the loader singleton and is not awaited. This
                    // coroutine finishes without waiting for it.
                    if (DongLoader.ms_Singleton != null)
                        DongLoader.ms_Singleton.StartCoroutine(LightmapShadows.RunDeferred(DongTerrain(dong.transform)));
                }
            }
            // Marks the prefix resolved even when there was no overlay text or no root. This lets
            // a waiting DeferredSplat proceed.
            s_resolved[prefix] = true;
            yield break;
        }
        // The editor path does not touch s_resolved. It applies the whole document synchronously
        // in one frame, with no time cap.
        WWW www = new WWW("http://" + ResourceLocator.GetAddress() + "/ff/overlays/" + prefix + ".json");
        yield return www;
        if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
            yield break;
        GameObject root = GameObject.Find(prefix);
        if (root == null)
        {
            Logger.LogError("MapOverlay: dong root not found: " + prefix);
            yield break;
        }
        ApplyText(root.transform, Encoding.UTF8.GetString(www.bytes), prefix);
    }

    /// <summary>
    /// Yields each RequestLoadWWW result in turn, so the caller resumes only after every needed
    /// shared bundle has been requested and awaited.
    /// </summary>
    public static IEnumerator PreloadSharedBundles()
    {
        if (s_sharedMountStarted)
            yield break;
        s_sharedMountStarted = true;
        for (int i = 0; i < EditorSharedBundles.Length; i++)
        {
            string name = EditorSharedBundles[i];
            if (AssetLoader.bundleVersions != null && AssetLoader.bundleVersions.ContainsKey(name) && !AssetLoader.IsWWWLoaded(name))
                yield return AssetLoader.RequestLoadWWW(name, AssetLoader.bundleVersions[name]);
        }
    }

    /// <summary>
    /// Returns the overlay text for a prefix, or null when the shared bundle is not loaded, holds
    /// none of the three candidate entry names, or loads empty. Exceptions are logged and also give
    /// null.
    /// </summary>
    private static string ReadOverlayText(string prefix)
    {
        try
        {
            AssetBundle ab = (AssetBundle)AssetLoader.m_LoadWWWClasses["FFRShared.resourceFile"];
            if (ab == null)
                return null;
            string inner = "FFRShared^" + prefix + ".txt";
            if (ab.Contains(inner) == false && ab.Contains(prefix + ".txt") == false && ab.Contains(prefix)==false)
                return null;
            TextAsset ta = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRShared/" + prefix + ".txt"),
                                            typeof(TextAsset), false, false, true) as TextAsset;
            if (ta == null || string.IsNullOrEmpty(ta.text))
                return null;
            return ta.text;
        }
        catch (Exception e) { Logger.LogError("MapOverlay.ReadOverlayText ERR (" + prefix + "): " + e); return null; }
    }

    /// <summary>
    /// For example, a GridSize of 64 gives a maximum footprint of 57.6.
    /// </summary>
    public static float ObstacleMaxFootprint()
    {
        return DongLoader.GridSize * 0.9f;
    }

    /// <summary>
    /// With bounds size (10, 5, 3), the footprint is 10 and the height is 5. That counts as an
    /// obstacle if 10 is within ObstacleMaxFootprint.
    /// </summary>
    public static bool IsObstacleProp(Renderer r)
    {
        if (r == null)
            return false;
        Vector3 sz = r.bounds.size;
        float foot = Mathf.Max(sz.x, sz.z);
        return foot >= ObstacleMinFootprint && foot <= ObstacleMaxFootprint() && sz.y >= ObstacleMinHeight;
    }

    /// <summary>
    /// Gives uncovered obstacle props a MeshCollider. First it gathers baked colliders, meaning
    /// colliders without a renderer and with a footprint no larger than the maximum. Then each
    /// obstacle mesh with no collider, not in s_noCollider and not centred over a baked box gets a
    /// collider built from its own mesh.
    /// </summary>
    private static IEnumerator EnsureAllPropsSolid(Transform root)
        { if (root == null) yield break;
        float maxFoot = ObstacleMaxFootprint();
        // Passing true includes inactive objects, so baked colliders under disabled parents still
        // count as coverage.
        var colls = root.GetComponentsInChildren(typeof(Collider), true);
        var baked = new List<Bounds>();
        for (int i = 0; i < colls.Length; i++)
        {   Collider cc = colls[i] as Collider;
            if (cc == null || cc is TerrainCollider)
                continue;
            // A collider sharing an object with a renderer belongs to a visible prop, not to the
            // baked set.
            if (cc.GetComponent(typeof(Renderer)) != null) continue;
            if (Mathf.Max(cc.bounds.size.x, cc.bounds.size.z) > maxFoot) continue;
            baked.Add(cc.bounds);
        }
        // No include-inactive flag is passed, so only active mesh filters are considered. This
        // excludes deleted and hidden props.
        var mfs = root.GetComponentsInChildren(typeof(MeshFilter));
        int added = 0; float t0 = Time.realtimeSinceStartup;
        for (int i = 0; i < mfs.Length; i++)
        {
            // The time check comes before each mesh. After the yield the root may have been
            // destroyed, so it is checked again.
            if (Time.realtimeSinceStartup - t0 > kColliderTimePerFrame)
                { yield return null; if (root == null) yield break; t0 = Time.realtimeSinceStartup; }
            MeshFilter mf = mfs[i] as MeshFilter;
            if (mf == null || mf.sharedMesh == null)
                continue;
            Renderer r = mf.GetComponent(typeof(Renderer)) as Renderer;
            // s_noCollider was filled by ApplyNoCollision in the overlay tail, which is why
            // nocollision ids are skipped here.
            if (r == null || !r.enabled || s_noCollider.ContainsKey(mf.transform) || !IsObstacleProp(r))
                continue;
            if (mf.GetComponent(typeof(Collider)) != null)
                continue;
            // Coverage tests only the renderer's centre against each baked box in X and Z. Height
            // is ignored.
            Vector3 c = r.bounds.center;
            bool covered = false;
            for (int j = 0; j < baked.Count; j++)
            {   Bounds box = baked[j];
                if (c.x >= box.min.x && c.x <= box.max.x && c.z >= box.min.z && c.z <= box.max.z)
                    { covered = true; break; }
            }
            if (covered)
                continue;
            MeshCollider mcl = mf.gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
            if (mcl != null)
                { mcl.sharedMesh = mf.sharedMesh; added++; }
        }
        if (added > 0)
            Logger.LogWarning("MapOverlay: made " + added + " uncovered obstacle prop(s) solid");
    }

    /// <summary>
    /// The dictionary is created before the fetch. A failed fetch or a bad document therefore
    /// leaves it empty, and it is never fetched again.
    /// </summary>
    private static IEnumerator EnsureManifest()
    {
        if (s_dongsWithOverlay != null)
            yield break;
        s_dongsWithOverlay = new Dictionary<string, bool>();
        WWW www = new WWW("http://" + ResourceLocator.GetAddress() + "/ff/overlays/manifest.json");
        yield return www;
        if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
            yield break;
        try
        {
            JsonData doc = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes));
            // Only string entries of a top-level array are taken. Anything else in the document is
            // ignored.
            if (doc != null && doc.IsArray)
                for (int i = 0; i < doc.Count; i++)
                    if (doc[i].IsString)
                        s_dongsWithOverlay[(string)doc[i]] = true;
        }
        catch (Exception e) { Logger.LogError("MapOverlay.EnsureManifest ERR: " + e); }
    }

    public static void RegisterOverlayDong(string prefix)
    {
        if (s_dongsWithOverlay == null)
            s_dongsWithOverlay = new Dictionary<string, bool>();
        s_dongsWithOverlay[prefix] = true;
    }

    /// <summary>
    /// Logs an exception under the prefix and returns false, so the caller can stop the pass.
    /// </summary>
    private static bool SafeStep(string prefix, Step s)
    {
        try { s(); return true; }
        catch (Exception e) { Logger.LogError("MapOverlay.ApplyText ERR (" + prefix + "): " + e); return false; }
    }

    /// <summary>
    /// Waits until 30 frames in a row find loading done, the prefix resolved and no combine
    /// running. It gives up waiting after 3600 frames in total, about a minute at 60 frames per
    /// second. It then runs the splat and records the change in managed memory.
    /// </summary>
    private static IEnumerator DeferredSplat(Transform root, JsonData doc, string prefix)
    {
        int guard = 0, quiet = 0;
        while (guard < 3600 && quiet < 30)
        {
            bool busy = DongLoader.IsLoading || !IsOverlayResolved(prefix)
                        || Combiner.iCombineCount > 0;
            // Any busy frame resets the quiet count. For example, 29 quiet frames followed by one
            // busy frame starts the count again from 0.
            quiet = busy ? 0 : quiet + 1;
            guard++;
            yield return null;
        }
        // The root may have been destroyed during the wait.
        if (root == null) yield break;
        long memBefore = GC.GetTotalMemory(false);
        IEnumerator it = ApplySplatRoutine(root, doc, prefix);
        while (SafeMoveNext(it, prefix)) yield return it.Current;
        DongProfiler.Charge("splat-deferred", GC.GetTotalMemory(false) - memBefore);
    }

    /// <summary>
    /// An exception thrown inside the iterator is logged and ends the iteration as if it had
    /// finished.
    /// </summary>
    private static bool SafeMoveNext(IEnumerator e, string prefix)
    {
        try { return e.MoveNext(); }
        catch (Exception ex) { Logger.LogError("MapOverlay.ApplyText ERR (" + prefix + "): " + ex); return false; }
    }

    /// <summary>
    /// Returns 1 when the op applied, 0 when it was skipped, and -1 on an exception. The caller
    /// treats -1 as fatal for the pass.
    /// </summary>
    private static int SafeApplyOp(Transform root, JsonData op, string prefix)
    {
        try { return ApplyOp(root, op) ? 1 : 0; }
        catch (Exception e) { Logger.LogError("MapOverlay.ApplyText ERR (" + prefix + "): " + e); return -1; }
    }

    /// <summary>
    /// Returns the document only when it is a JSON object with an array under "ops". Otherwise,
    /// including on a parse exception, it returns null.
    /// </summary>
    private static JsonData ParseOverlayDoc(string jsonText, string prefix)
    {
        try
        {
            JsonData doc = JsonMapper.ToObject(jsonText);
            return (doc != null && doc.IsObject && HasKey(doc, "ops") && doc["ops"].IsArray) ? doc : null;
        }
        catch (Exception e) { Logger.LogError("MapOverlay.ApplyText ERR (" + prefix + "): " + e); return null; }
    }

    /// <summary>
    /// Drives the routine to completion in one call. Its yields only advance the loop, so all
    /// stages, including the inline editor-mode splat, finish before this returns.
    /// </summary>
    public static void ApplyText(Transform root, string jsonText, string prefix)
    {
        IEnumerator it = ApplyTextRoutine(root, jsonText, prefix);
        while (it.MoveNext()) { }
    }

    /// <summary>
    /// Stage order: parse, prep with lmflat, ops, layerswap, terrain, splat, grass, then the tail.
    /// A failed prep, op, layerswap, terrain or grass stage ends the pass. Stages after the ops are
    /// separated by yielded frames.
    /// </summary>
    public static IEnumerator ApplyTextRoutine(Transform root, string jsonText, string prefix)
    {
        DongProfiler.Begin("ov:parse");
        JsonData doc = ParseOverlayDoc(jsonText, prefix);
        if (doc == null)
            { DongProfiler.End(); yield break; }
        JsonData ops = doc["ops"];
        DongProfiler.Begin("ov:prep");
        // Prep must run before any op, because ops read s_noShadowSet, s_opShadowHandled and
        // s_curRec. If it throws, no op runs at all.
        if (!SafeStep(prefix, delegate {
        s_noShadowSet = null;
        s_opShadowHandled = new Dictionary<string, bool>();
        if (HasKey(doc, "noshadow") && doc["noshadow"].IsArray)
        {
            s_noShadowSet = new Dictionary<string, bool>();
            JsonData ns = doc["noshadow"];
            for (int i = 0; i < ns.Count; i++)
                if (ns[i].IsString) s_noShadowSet[(string)ns[i]] = true; }
        s_curRec = EditorMode ? new EditorOverlayRecord() : null;
        // The lmflat mask is applied before the ops change any props.
        ApplyLmFlat(root, doc, prefix);
        }))
            { yield break; }
        DongProfiler.Begin("ov:ops");
        int applied = 0;
        // Collects deleted objects across the whole pass, so they can be destroyed together at the
        // end or on abort.
        List<GameObject> toDestroy = new List<GameObject>();
        float worstOp = 0f; string worstOpKind = null;
        float opBudgetStart = Time.realtimeSinceStartup;
        for (int i = 0; i < ops.Count; i++)
        {
            float opStart = Time.realtimeSinceStartup;
            int opr = SafeApplyOp(root, ops[i], prefix);
            // Pending deletes are moved out after every op. An abort can then still destroy what
            // earlier ops removed.
            toDestroy.AddRange(s_pendingDestroy); s_pendingDestroy.Clear();
            float opMs = Time.realtimeSinceStartup - opStart;
            if (opMs > worstOp)
            { worstOp = opMs; worstOpKind = HasString(ops[i], "op") ? (string)ops[i]["op"] : "?"; }
            // An op exception ends the pass. Remaining ops and later stages do not run, but props
            // already deleted are destroyed.
            if (opr < 0 ) { DestroyPending(toDestroy); DongProfiler.End(); yield break; }
            if (opr > 0) { ++applied; }
            // The cap counts time since the last yield across ops. With ops of 0.5 ms each, the
            // fifth op brings the total to 2.5 ms, which is over the cap, so the routine yields
            // after it.
            if (Time.realtimeSinceStartup - opBudgetStart > kOpTimePerFrame)
            {   yield return null; if (root == null) { DongProfiler.End(); yield break; }
                opBudgetStart = Time.realtimeSinceStartup;
            }
        }
        Logger.LogWarning("MapOverlay: applied " + applied + "/" + ops.Count + " ops to " + prefix);
        DongProfiler.End();
        // worstOpKind stays null only when the ops array is empty, because any op's time of zero
        // or more is compared against the starting value.
        if (worstOpKind != null)
            DongProfiler.Note(ops.Count + " ops, worst '" + worstOpKind + "' " + Mathf.RoundToInt(worstOp * 1000f) + "ms");
        // The root is rechecked after this yield, because it may have been destroyed while the
        // routine was suspended.
        yield return null; if (root == null) yield break;
        DongProfiler.Begin("ov:layerswap");
        if (!SafeStep(prefix, delegate { ApplyLayerSwap(root, doc, prefix); })) { DestroyPending(toDestroy); DongProfiler.End(); yield break; }
        yield return null;
        DongProfiler.Begin("ov:terrain");
        if (!SafeStep(prefix, delegate { ApplyTerrain(root, doc, prefix); })) { DestroyPending(toDestroy); DongProfiler.End(); yield break; }
        yield return null;
        DongProfiler.Begin("ov:splat");
        // In editor mode the splat runs inline. Otherwise it is deferred until loading is quiet,
        // and only when a "splat" key exists and the loader singleton is available.
        if (EditorMode)
        {   System.Collections.IEnumerator sit = ApplySplatRoutine(root, doc, prefix);
            while (SafeMoveNext(sit, prefix)) yield return sit.Current;
        }
        else if (HasKey(doc, "splat") && DongLoader.ms_Singleton != null)
            DongLoader.ms_Singleton.StartCoroutine(DeferredSplat(root, doc, prefix));
        yield return null;
        DongProfiler.Begin("ov:grass");
        if (!SafeStep(prefix, delegate { ApplyGrass(root, doc, prefix); })) { DestroyPending(toDestroy); DongProfiler.End(); yield break; }
        yield return null;
        DongProfiler.Begin("ov:tail");
        // All tail steps share one SafeStep. An exception in one skips the rest, including storing
        // the editor record.
        SafeStep(prefix, delegate { ApplyNoShadow(root, doc); ApplyNoCollision(root, doc);
            ApplyHidden(root, doc); ApplyEnv(doc, prefix); RecordGroups(doc);
            if (s_curRec != null) { EditorRecords[prefix] = s_curRec; s_curRec = null; } });
        // Destruction waits until after the tail so ResolveId there still sees the original
        // sibling indices.
        bool deleted = toDestroy.Count > 0;
        DestroyPending(toDestroy);
        DongProfiler.End();
        // The deleted props go at the end of this frame, before the caller's collider pass.
        if (deleted) yield return null;
    }

    /// <summary>
    /// Entries already destroyed compare equal to null and are skipped. The list is emptied
    /// afterwards.
    /// </summary>
    private static void DestroyPending(List<GameObject> list)
    {
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null) UnityEngine.Object.Destroy(list[i]);
        list.Clear();
    }

    /// <summary>
    /// Heights come as 16-bit little-endian samples, row-major with z as the outer loop, scaled by
    /// 1/65535. The size must match the heightmap exactly, or nothing is written.
    /// </summary>
    private static void ApplyTerrain(Transform root, JsonData doc, string prefix)
    {
        if (!HasKey(doc, "terrain") || !doc["terrain"].IsObject)
            return;
        JsonData tr = doc["terrain"];
        if (!HasKey(tr, "w") || !HasKey(tr, "h") || !HasKey(tr, "data") || !tr["data"].IsString)
            return;
        int tw = (int)tr["w"], th = (int)tr["h"];
        byte[] tdata1;
        try { tdata1 = Convert.FromBase64String((string)tr["data"]); } catch (Exception) { return; }
        // Two bytes per sample are required. For example, 3x3 needs at least 18 bytes, and any
        // extra bytes are ignored.
        if (tdata1.Length < tw * th * 2) return;
        Terrain tnf = DongTerrain(root);
        if (tnf == null) { Logger.LogError("MapOverlay: no terrain under " + prefix); return; }
        TerrainData tdn = tnf.terrainData;
        if (tdn.heightmapWidth != tw || tdn.heightmapHeight != th) return;
        float[,] h = new float[th, tw];
        int q = 0;
        for (int z = 0; z < th; z++)
            for (int x = 0; x < tw; x++)
            {   int v = tdata1[q] | (tdata1[q + 1] << 8); q += 2;
                h[z, x] = v / 65535f; }
        tdn.SetHeights(0, 0, h);
        Logger.LogWarning("MapOverlay: applied terrain " + tw + "x" + th + " to " + prefix);
    }

    /// <summary>
    /// Synchronous wrapper that drives the splat routine to its end in one call.
    /// </summary>
    private static void ApplySplat(Transform root, JsonData doc, string prefix) {
        IEnumerator it = ApplySplatRoutine(root, doc, prefix);
        while (it.MoveNext()) { }   }

    /// <summary>
    /// Splat bytes are interleaved, with layers innermost for each texel and rows running in z,
    /// scaled by 1/255. The width, height and layer count must all match the alphamap.
    /// </summary>
    private static IEnumerator ApplySplatRoutine(Transform root, JsonData doc, string prefix)
    {   if (!HasKey(doc, "splat") || !doc["splat"].IsObject) yield break;
        JsonData sp = doc["splat"];
        if (!HasKey(sp, "w") || !HasKey(sp, "h") || !HasKey(sp, "layers") || !HasKey(sp, "data") || !sp["data"].IsString) yield break;
        int w = (int)sp["w"], h = (int)sp["h"], L = (int)sp["layers"];
        byte[] buf = null;
        try { buf = Convert.FromBase64String((string)sp["data"]); } catch (Exception) { buf = null; }
        if (buf == null || buf.Length < w * h * L) yield break;
        Terrain terrain = DongTerrain(root);
        if (terrain == null) { Logger.LogError("MapOverlay: no terrain under " + prefix); yield break; }
        TerrainData td = terrain.terrainData;
        if (td.alphamapWidth != w || td.alphamapHeight != h || td.alphamapLayers != L) yield break;
        int stripe = Mathf.Max(1, h / kSplatStripes);
        for (int z0 = 0; z0 < h; z0 += stripe)
        {
            int sl = Mathf.Min(stripe, h - z0);
            float[,,] dat = new float[sl, w, L];
            for (int z = 0; z < sl; z++)
            {   int row = (z0 + z) * w * L;
                for (int x = 0; x < w; x++)
                    for (int q = 0; q < L; q++)
                    dat[z, x, q] = buf[row++] / 255f; }
            td.SetAlphamaps(0, z0, dat);
            // A yield happens only between stripes, never after the last stripe.
            if (z0 + sl < h) yield return null;
        }
        terrain.Flush();
        Logger.LogWarning("MapOverlay: applied splat " + w + "x" + h + "x" + L + " to " + prefix);
    }

    /// <summary>
    /// Grass bytes are stored as one full w-by-h plane per layer, each byte a density for one cell,
    /// optionally run-length encoded. The layer count must equal the number of detail prototypes.
    /// </summary>
    private static void ApplyGrass(Transform root, JsonData doc, string prefix)
    {   if (!HasKey(doc, "grass") || !doc["grass"].IsObject) return;
        JsonData gr = doc["grass"];
        if (!HasKey(gr, "w") || !HasKey(gr, "h") || !HasKey(gr, "layers") || !HasKey(gr, "data") || !gr["data"].IsString) return;
        int w = (int)gr["w"], h = (int)gr["h"], L = (int)gr["layers"];
        byte[] buf;
        try { buf = Convert.FromBase64String((string)gr["data"]); } catch (Exception) { return; }
        if (HasString(gr, "enc") && (string)gr["enc"] == "rle")
        {
            // RleDecode always returns exactly w*h*L bytes, so the length check below passes.
            // Short RLE data leaves trailing zeros.
            buf = RleDecode(buf, w * h * L);
        }
        if (buf.Length < w * h * L) return;
        Terrain terrain = DongTerrain(root);
        if (terrain == null) { Logger.LogError("MapOverlay: no terrain under " + prefix); return; }
        TerrainData td = terrain.terrainData;
        int me = (td.detailPrototypes != null) ? td.detailPrototypes.Length : 0;
        if (td.detailWidth != w || td.detailHeight != h || me != L) return;
        for (int layer = 0; layer < L; layer++)
        {   int[,] dd = new int[h, w];
            int baseIdx = layer * w * h;
            for (int z = 0; z < h; z++)
                for (int x = 0; x < w; x++)
                    dd[z, x] = buf[baseIdx + z * w + x];
            td.SetDetailLayer(0, 0, layer, dd);
        }
        Logger.LogWarning("MapOverlay: applied grass " + w + "x" + h + "x" + L + " to " + prefix);
    }

    /// <summary>
    /// Swaps splat prototypes pairwise in document order. For example, with layers A, B, C, the
    /// pairs [0,1] then [1,2] give B, C, A. Splat weights are not touched.
    /// </summary>
    private static void ApplyLayerSwap(Transform root, JsonData doc, string prefix)
    {
        if (!HasKey(doc, "layerswap") || !doc["layerswap"].IsArray) return;
        Terrain terrain = DongTerrain(root);
        if (terrain == null) return;
        TerrainData td = terrain.terrainData;
        SplatPrototype[] sp = td.splatPrototypes;
        if (sp == null) return;
        JsonData arr = doc["layerswap"];
        List<int[]> done = new List<int[]>();
        for (int i = 0; i < arr.Count; i++)
        {
            // Entries that are not arrays of at least two items are skipped, as are out-of-range
            // or identical indices.
            if (arr[i] == null || !arr[i].IsArray || arr[i].Count < 2) continue;
            int a = (int)arr[i][0], b = (int)arr[i][1];
            if (a < 0 || b < 0 || a >= sp.Length || b >= sp.Length || a == b) continue;
            SplatPrototype t = sp[a]; sp[a] = sp[b]; sp[b] = t;
            done.Add(new int[] { a, b });
        }
        if (done.Count == 0) return;
        // The terrain's prototypes are only written back when at least one swap was valid.
        td.splatPrototypes = sp;
        if (s_curRec != null) s_curRec.layerSwaps = done;
        Logger.LogWarning("MapOverlay: applied layerswap x" + done.Count + " to " + prefix);
    }

    /// <summary>
    /// Decodes an optionally run-length encoded w-by-h byte mask. It passes the mask and a
    /// multiplier to LightmapShadows both to flatten and as the stored reference.
    /// </summary>
    private static void ApplyLmFlat(Transform root, JsonData doc, string prefix)
    {
        if (!HasKey(doc, "lmflat") || !doc["lmflat"].IsObject) return;
        JsonData lf = doc["lmflat"];
        if (!HasKey(lf, "w") || !HasKey(lf, "h") || !HasKey(lf, "data") || !lf["data"].IsString) return;
        int w = (int)lf["w"], h = (int)lf["h"];
        byte[] buf;
        try { buf = Convert.FromBase64String((string)lf["data"]); } catch (Exception) { return; }
        if (HasString(lf, "enc") && (string)lf["enc"] == "rle")
            buf = RleDecode(buf, w * h);
        if (buf.Length < w * h) return;
        float mul = 1.0f;
        // A double is tried first, then an int, then the default of 1. For example, a plain 2 in
        // the JSON fails the double cast and is read as the int 2.
        if (HasKey(lf, "mul")) { try { mul = (float)(double)lf["mul"]; } catch (Exception) { try { mul = (int)lf["mul"]; } catch (Exception) { mul = 1f; } } }
        Terrain terrain = DongTerrain(root);
        if (terrain == null) { Logger.LogError("MapOverlay: no terrain under " + prefix + " (lmflat)"); return; }
        LightmapShadows.FlattenMask(terrain, buf, w, h, mul);
        LightmapShadows.SetFlattenMaskRef(terrain, buf, w, h);
        if (s_curRec != null) { s_curRec.lmflat = buf; s_curRec.lmflatW = w; s_curRec.lmflatH = h; s_curRec.lmflatMul = mul; }
        Logger.LogWarning("MapOverlay: applied lmflat " + w + "x" + h + " mul=" + mul + " to " + prefix);
    }

    /// <summary>
    /// Editor-only bookkeeping. Groups are recorded but nothing in the scene changes.
    /// </summary>
    private static void RecordGroups(JsonData doc)
    {
        if (s_curRec == null || !HasKey(doc, "groups") || !doc["groups"].IsArray) return;
        JsonData garr = doc["groups"];
        for (int i = 0; i < garr.Count; i++)
        {
            if (!garr[i].IsArray) continue;
            JsonData g = garr[i];
            List<string> mem = new List<string>();
            for (int j = 0; j < g.Count; j++) if (g[j].IsString) mem.Add((string)g[j]);
            if (mem.Count >= 2) s_curRec.groups.Add(mem.ToArray());
        }
    }

    /// <summary>
    /// Records every string id. Ids that no move or add op already handled are resolved and healed,
    /// and FlushAll runs once if any prop was healed.
    /// </summary>
    private static void ApplyNoShadow(Transform root, JsonData doc)
    {
        if (!HasKey(doc, "noshadow") || !doc["noshadow"].IsArray)
            return;
        JsonData arr = doc["noshadow"];
        Terrain terrain = DongTerrain(root);
        int done = 0;
        for (int i = 0; i < arr.Count; i++)
        {
            if (arr[i].IsString)
            {
                string id = (string)arr[i];
                if (s_curRec != null) s_curRec.noShadow.Add(id);
                if (s_opShadowHandled == null || !s_opShadowHandled.ContainsKey(id))
                {
                    Transform target = ResolveId(root, id);
                    if (target != null && terrain != null)
                    {   LightmapShadows.HealProp(terrain, target);
                        ++done; }
                }
            }
        }
        if (done > 0 && terrain != null) LightmapShadows.FlushAll();
    }

    /// <summary>
    /// Clears the set even when the document has no list, so only the current overlay's ids block
    /// EnsureAllPropsSolid. Existing non-terrain colliders on the listed meshes, including inactive
    /// ones, are destroyed.
    /// </summary>
    private static void ApplyNoCollision(Transform root, JsonData doc)
    {
        s_noCollider.Clear();
        if (!HasKey(doc, "nocollision") || !doc["nocollision"].IsArray) return;
        JsonData arr = doc["nocollision"];
        for (int i = 0; i < arr.Count; i++)
        {
            if (!arr[i].IsString) continue;
            string id = (string)arr[i];
            if (s_curRec != null) s_curRec.noCollision.Add(id);
            Transform t = ResolveId(root, id);
            if (t == null) continue;
            foreach (Component c in t.GetComponentsInChildren(typeof(MeshFilter), true))
            {
                MeshFilter mf = c as MeshFilter; if (mf == null) continue;
                s_noCollider[mf.transform] = true;
                Component cmp = mf.GetComponent(typeof(Collider));
                if (cmp != null && !(cmp is TerrainCollider))
                { UnityEngine.Object.Destroy(cmp); }
            }
        }
    }

    /// <summary>
    /// In editor mode hidden ids are only recorded. At runtime each resolved object is deactivated
    /// with all of its children.
    /// </summary>
    private static void ApplyHidden(Transform root, JsonData doc)
    {
        if (!HasKey(doc, "hidden") || !doc["hidden"].IsArray) return;
        JsonData arr = doc["hidden"];
        for (int i = 0; i < arr.Count; i++)
        {
            if (!arr[i].IsString) continue;
            string id = (string)arr[i];
            if (s_curRec != null) s_curRec.hidden.Add(id);
            if (!EditorMode)
            {   Transform t = ResolveId(root, id);
                if (t != null) t.gameObject.SetActiveRecursively(false); }
        }
    }

    /// <summary>
    /// Sends fog, sky and light colours with depth/1.8 to DongLoader, so a depth of 1.8 becomes 1.
    /// It then builds the ExtEnv for the cell. A prefix that does not parse into cell coordinates
    /// stops it before either happens.
    /// </summary>
    private static void ApplyEnv(JsonData doc, string prefix)
    {
        if (!HasKey(doc, "env") || !doc["env"].IsObject) return;
        JsonData e = doc["env"];
        UnityEngine.Color fog = ReadEnvColor(e, "fog", UnityEngine.Color.gray);
        UnityEngine.Color sky = ReadEnvColor(e, "sky", UnityEngine.Color.white);
        UnityEngine.Color lit = ReadEnvColor(e, "light", UnityEngine.Color.white);
        float depth = HasKey(e, "depth") ? ToFloat(e["depth"]) : 1f;
        int gx, gy;
        if (!ParseDongPrefix(prefix, out gx, out gy)) return;
        DongLoader.SetDongColors(gx, gy, fog, sky, lit, depth / 1.8f);
        if (s_curRec != null)
        {
            s_curRec.envSet = true; s_curRec.envFog = fog; s_curRec.envSky = sky;
            s_curRec.envLight = lit; s_curRec.envDepth = depth;
        }
        // A fresh ExtEnv is stored whenever "env" exists, so an earlier pass's values for the cell
        // are fully replaced, including fields this document omits.
        ExtEnv ex = new ExtEnv();
        if (HasKey(e, "bloom")) { ex.bloomSet = true; ex.bloom = ToFloat(e["bloom"]);
            ex.bloomColor = ReadEnvColor(e, "bloomcol", UnityEngine.Color.white); }
        if (HasKey(e, "ambient")) { ex.ambSet = true; ex.amb = ReadEnvColor(e, "ambient", UnityEngine.Color.black); }
        if (HasKey(e, "grade") && e["grade"].IsObject) { JsonData g = e["grade"]; ex.gradeSet = true;
            // Each grade field is independent. Missing ones keep the ExtEnv defaults, and the tint
            // falls back to white.
            if (HasKey(g, "sat")) ex.gSat = ToFloat(g["sat"]); if (HasKey(g, "con")) ex.gCon = ToFloat(g["con"]);
            if (HasKey(g, "bri")) ex.gBri = ToFloat(g["bri"]); if (HasKey(g, "tintamt")) ex.gTintAmt = ToFloat(g["tintamt"]);
            if (HasKey(g, "vig")) ex.gVig = ToFloat(g["vig"]); if (HasKey(g, "vigsoft")) ex.gVigSoft = ToFloat(g["vigsoft"]);
            ex.gTint = ReadEnvColor(g, "tint", UnityEngine.Color.white); }
        if (HasKey(e, "fx") && e["fx"].IsObject) {
            JsonData fx = e["fx"];
            if (HasKey(fx, "type")) ex.fxType = (int)ToFloat(fx["type"]);
            if (HasKey(fx, "p") && fx["p"].IsArray) { JsonData p = fx["p"];
                for (int i = 0; i < 4 && i < p.Count; i++) ex.fxP[i] = ToFloat(p[i]); }
            ex.fxCol = ReadEnvColor(fx, "col", UnityEngine.Color.white); }
        // These local defaults match the ExtEnv defaults, so a missing weather object gives the
        // same values as a new ExtEnv.
        int wType = 0; float wSpeed = 2f, wAmount = 40f, wSize = 0.15f, wRnd = 0f; int wTex = 0; string wName = "";
        if (HasKey(e, "weather") && e["weather"].IsObject)
        {
            JsonData w = e["weather"];
            if (HasKey(w, "type")) wType = (int)ToFloat(w["type"]);
            if (HasKey(w, "speed")) wSpeed = ToFloat(w["speed"]);
            if (HasKey(w, "amount")) wAmount = ToFloat(w["amount"]);
            if (HasKey(w, "size")) wSize = ToFloat(w["size"]);
            if (HasKey(w, "sizernd")) wRnd = ToFloat(w["sizernd"]);
            if (HasKey(w, "tex")) wTex = (int)ToFloat(w["tex"]);
            if (HasString(w, "texname")) wName = (string)w["texname"];
        }
        ex.wType = wType; ex.wSpeed = wSpeed; ex.wAmount = wAmount; ex.wSize = wSize;
        ex.wSizeRand = wRnd; ex.wTex = wTex; ex.wTexPath = WeatherTexPath(wName);
        s_extEnv[gx + 16 * gy] = ex;
        if (s_curRec != null) { s_curRec.envWeather = wType; s_curRec.envWSpeed = wSpeed; s_curRec.envWAmount = wAmount;
            s_curRec.envWSize = wSize; s_curRec.envWSizeRand = wRnd; s_curRec.envWTex = wTex; s_curRec.envWTexName = wName;
            s_curRec.envBloomSet = ex.bloomSet; s_curRec.envBloom = ex.bloom; s_curRec.envBloomColor = ex.bloomColor;
            s_curRec.envAmbLightSet = ex.ambSet; s_curRec.envAmbLight = ex.amb; s_curRec.envGradeSet = ex.gradeSet;
            s_curRec.envGSat = ex.gSat; s_curRec.envGCon = ex.gCon; s_curRec.envGBri = ex.gBri; s_curRec.envGTintAmt = ex.gTintAmt;
            s_curRec.envGVig = ex.gVig; s_curRec.envGVigSoft = ex.gVigSoft; s_curRec.envGTint = ex.gTint; s_curRec.envFxType = ex.fxType;
            s_curRec.envFxCol = ex.fxCol; for (int i = 0; i < 4; i++) s_curRec.envFxP[i] = ex.fxP[i]; }
    }

    /// <summary>
    /// Trims the name, appends ".png" unless it already ends with that in any case, and prefixes
    /// the texture folder. For example, "rain " becomes "FFREffect/Textures/rain.png". A null or
    /// blank name gives "".
    /// </summary>
    private static string WeatherTexPath(string name)
    {
        if (name == null) return "";
        name = name.Trim();
        if (name.Length == 0) return "";
        if (!name.ToLower().EndsWith(".png")) name += ".png";
        return "FFREffect/Textures/" + name;
    }

    /// <summary>
    /// Needs an array of at least three items. Components go through ToFloat, and alpha is always
    /// 1.
    /// </summary>
    private static UnityEngine.Color ReadEnvColor(JsonData e, string key, UnityEngine.Color def)
    {
        if (!HasKey(e, key) || !e[key].IsArray || e[key].Count < 3) return def;
        JsonData c = e[key];
        return new UnityEngine.Color(ToFloat(c[0]), ToFloat(c[1]), ToFloat(c[2]), 1f);
    }

    /// <summary>
    /// Reads the last two underscore-separated parts as integers. "Map_3_7" gives (3, 7), while
    /// "Map_3" fails.
    /// </summary>
    private static bool ParseDongPrefix(string prefix, out int x, out int y)
    {   x = 0; y = 0;
        if (prefix == null) return false;
        string[] p = prefix.Split('_');
        if (p.Length < 3) return false;
        return int.TryParse(p[p.Length - 2], out x) && int.TryParse(p[p.Length - 1], out y);
    }

    /// <summary>
    /// Matching is case-insensitive. For example, "FX/EffectScripts/ES[12]" returns 12. Missing
    /// brackets or a non-integer between them give -1.
    /// </summary>
    public static int EsEffectIndex(string asset)
    {   if (asset == null) return -1;
        string a = asset.ToLower();
        int i = a.IndexOf("effectscripts/es[");
        if (i < 0) return -1;
        int b = a.IndexOf('[', i) + 1, e = (b > 0) ? a.IndexOf(']', b) : -1;
        if (b <= 0 || e <= b) return -1;
        int group;
        if (!int.TryParse(a.Substring(b, e - b), out group)) return -1;
        return group;
    }

    /// <summary>
    /// Creates the graphic option if needed, raises iParticleEffect to at least 3 and always sets
    /// shadow detail to AllCharacters.
    /// </summary>
    public static void EnsureParticleOption()
    {   if (cnOption.graphicOption == null) cnOption.graphicOption = new cnOption.cnGraphicOption();
        if (cnOption.graphicOption.iParticleEffect < 3) cnOption.graphicOption.iParticleEffect = 3;
        cnOption.graphicOption.eShadowDetail = cnOption.ShadowDetail.AllCharacters;
    }

    /// <summary>
    /// Paths with an ES index go to EffectController. Other paths load a prefab, place the instance
    /// at pos, prime it and activate it. A prefab that fails to load gives null.
    /// </summary>
    public static GameObject SpawnCatalogAsset(string asset, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot)
    {   EnsureParticleOption();
        int idx = EsEffectIndex(asset);
        if (idx >= 0)
            return EffectController.InstantiateEffect(idx, pos, rot, false, null);
        GameObject prefab = AssetLoader.Load(asset, typeof(GameObject), true, false, true) as GameObject;
        if (prefab == null) return null;
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.transform.position = pos;
        PrimeEffect(go);
        go.SetActiveRecursively(true);
        return go;
    }

    /// <summary>
    /// Sets every effect emitter's priority to 0, including inactive ones, then starts standalone
    /// particles.
    /// </summary>
    public static void PrimeEffect(UnityEngine.GameObject go)
    {
        if (go == null) return;
        foreach (Component c in go.GetComponentsInChildren(typeof(EffectEmitterController), true))
        { EffectEmitterController ec = c as EffectEmitterController;
            if (ec != null) ec.priority = 0; }
        KickStandaloneParticles(go);
    }

    /// <summary>
    /// Acts only when no EffectEmitterController exists. It enables each particle emitter, gives
    /// non-positive fields working defaults, and sizes trails from their emitter.
    /// </summary>
    public static void KickStandaloneParticles(UnityEngine.GameObject go)
    {   if (go == null) return;
        if (go.GetComponentsInChildren(typeof(EffectEmitterController), true).Length > 0)
            return;
        foreach (Component c in go.GetComponentsInChildren(typeof(ParticleEmitterController), true))
        { ParticleEmitterController pec = c as ParticleEmitterController;
            if (pec == null) continue;
            pec.emit = true;
            if (pec.numberPerGeneration <= 0f) pec.numberPerGeneration = 3f;
            if (pec.generationsPerSecond <= 0f) pec.generationsPerSecond = 15f;
            if (pec.lifeTime <= 0f) pec.lifeTime = 1.5f;
            if (pec.initialSize <= 0f) pec.initialSize = 1f;
            pec.bTimer = true;
            pec.SetupUVTiles();
        }
        foreach (Component c in go.GetComponentsInChildren(typeof(ParticleTrailController), true))
        { ParticleTrailController ptc = c as ParticleTrailController;
            if (ptc == null) continue;
            ParticleEmitterController pec = ptc.GetComponent(typeof(ParticleEmitterController)) as ParticleEmitterController;
            if (pec != null)
            {   if (pec.numberPerGeneration > 0f) ptc.trailLength = (int)pec.numberPerGeneration;
                if (pec.initialSize > 0f) ptc.fHeight = pec.initialSize; }
            if (ptc.trailLength < 2) ptc.trailLength = 30;
            if (ptc.fHeight <= 0f) ptc.fHeight = 1f;
            ptc.Init();
        }
    }

    /// <summary>
    /// Reads triplets of a value and a 16-bit little-endian run. [5,3,0] gives 5,5,5 and [7,0,1]
    /// gives 256 sevens. The output is always expectedLen long, zero-padded or cut off, and a
    /// trailing partial triplet is ignored.
    /// </summary>
    private static byte[] RleDecode(byte[] rle, int expectedLen)
    {
        byte[] outBuf = new byte[expectedLen];
        int o = 0;
        for (int i = 0; i + 2 < rle.Length && o < expectedLen; i += 3)
        {
            byte val = rle[i];
            int run = rle[i + 1] | (rle[i + 2] << 8);
            for (int k = 0; k < run && o < expectedLen; k++)
                outBuf[o++] = val;
        }
        return outBuf;
    }

    /// <summary>
    /// Returns true when the op changed the scene and false for a missing target, a failed add, a
    /// malformed op or an unknown op kind.
    /// </summary>
    private static bool ApplyOp(Transform root, JsonData op)
    {
        if (op == null || !op.IsObject || !HasString(op, "op"))
            return false;
        string kind = (string)op["op"];
        string id = HasString(op, "id") ? (string)op["id"] : null;
        switch (kind)
        {
            // At runtime, removes the shadow, destroys small baked colliders under the prop's
            // renderer bounds, then deactivates the prop and queues it for destruction.
            case "delete":
            {
                Transform t = ResolveId(root, id);
                if (t == null) return false;
                if (s_curRec != null && id != null) s_curRec.deleted.Add(id);
                LightmapShadows.HealProp(DongTerrain(root), t);
                if (EditorMode)
                    t.gameObject.SetActiveRecursively(false);
                else
                {
                    Bounds wb;
                    if (CollWorldBounds(t, out wb))
                        NeutralizeBakedColliders(root, wb, null);
                    // The object is deactivated now and destroyed at the end of the pass, so sibling
                    // indices stay stable for ResolveId in the later ops and the tail.
                    t.gameObject.SetActiveRecursively(false);
                    s_pendingDestroy.Add(t.gameObject);
                }
                return true;
            }
            // Old bounds and position are taken before the transform changes. Baked colliders at
            // the old place are removed, but those under the moved prop itself are kept.
            case "move":
            case "trs":
            {
                Transform t = ResolveId(root, id);
                if (t == null) return false;
                Bounds oldBounds = default(Bounds);
                bool hadBounds = false;
                Vector3 oldPos = t.position;
                if (!EditorMode)
                    hadBounds = CollWorldBounds(t, out oldBounds);
                ApplyTransform(t, op);
                if (!EditorMode)
                {
                    EnsurePropCollider(t);
                    if (hadBounds) NeutralizeBakedColliders(root, oldBounds, t);
                }
                // Noshadow ids are healed at the old position and marked handled, so ApplyNoShadow
                // skips them. Every other moved prop has its shadow moved.
                if (id != null && s_noShadowSet != null && s_noShadowSet.ContainsKey(id))
                {
                    LightmapShadows.HealPropAt(DongTerrain(root), t, oldPos);
                    if (s_opShadowHandled != null) s_opShadowHandled[id] = true;
                }
                else
                    LightmapShadows.MoveShadow(DongTerrain(root), t, oldPos);
                if (s_curRec != null) s_curRec.trs.Add(t);
                return true;
            }
            // Clones an existing child by srcId, or spawns a catalog asset. When both are present,
            // srcId is used.
            case "add":
            {
                GameObject go = null;
                bool spawned = false;
                if (HasString(op, "srcId"))
                {
                    Transform src = ResolveId(root, (string)op["srcId"]);
                    if (src != null)
                        go = UnityEngine.Object.Instantiate(src.gameObject) as GameObject;
                }
                else if (HasString(op, "asset"))
                {
                    // Spawned at the root's position. ApplyTransform below then sets local values
                    // under the root.
                    go = SpawnCatalogAsset((string)op["asset"], root.position, Quaternion.identity);
                    spawned = true;
                }
                if (go == null)
                {
                    Logger.LogError("MapOverlay: add failed (no srcId/asset resolved) id=" + id);
                    return false;
                }
                // Naming the object with its id lets later ops and the tail find "add:" ids
                // through root.Find.
                if (id != null) go.name = id;
                go.transform.parent = root;
                // Clones are primed and activated here. Spawned assets were already activated by
                // SpawnCatalogAsset.
                if (!spawned)
                {
                    PrimeEffect(go);
                    go.SetActiveRecursively(true);
                }
                ApplyTransform(go.transform, op);
                // The layer is only set when the value is an integer.
                if (HasKey(op, "layer") && op["layer"].IsInt)
                    go.layer = (int)op["layer"];
                if (!EditorMode)
                    EnsurePropCollider(go.transform);
                if (id == null || s_noShadowSet == null || !s_noShadowSet.ContainsKey(id))
                    LightmapShadows.PaintShadow(DongTerrain(root), go.transform);
                else if (s_opShadowHandled != null)
                    s_opShadowHandled[id] = true;
                if (s_curRec != null)
                {
                    s_curRec.added.Add(go.transform);
                    s_curRec.addedSrc.Add(HasString(op, "srcId") ? (string)op["srcId"] : null);
                    s_curRec.addedAsset.Add(HasString(op, "asset") ? (string)op["asset"] : null);
                }
                return true;
            }
            default:
                Logger.LogError("MapOverlay: unknown op '" + kind + "'");
                return false;
        }
    }

    /// <summary>
    /// Returns the first Terrain among the root's active descendants, cached per root. The null
    /// check on the cache also catches a terrain that has been destroyed.
    /// </summary>
    private static Terrain DongTerrain(Transform root)
    {
        if (root == null) return null;
        if (s_terrainCacheRoot == root && s_terrainCache != null)
            return s_terrainCache;
        foreach (Component c in root.GetComponentsInChildren(typeof(Terrain)))
        {
            Terrain t = c as Terrain;
            if (t != null)
            {
                s_terrainCacheRoot = root;
                s_terrainCache = t;
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Each of pos, rot and scale is optional and is applied in local space.
    /// </summary>
    private static void ApplyTransform(Transform t, JsonData op)
    {
        Vector3 v;
        if (TryVec3(op, "pos", out v)) t.localPosition = v;
        if (TryVec3(op, "rot", out v)) t.localEulerAngles = v;
        if (TryVec3(op, "scale", out v)) t.localScale = v;
    }

    /// <summary>
    /// Unions the world bounds of all active renderers under t. It returns false when there are
    /// none, leaving a zero-size box at t's position.
    /// </summary>
    private static bool CollWorldBounds(Transform t, out Bounds b)
    {
        b = new Bounds(t != null ? t.position : Vector3.zero, Vector3.zero);
        if (t == null) return false;
        Component[] rs = t.GetComponentsInChildren(typeof(Renderer));
        bool any = false;
        for (int i = 0; i < rs.Length; i++)
        {
            Renderer r = rs[i] as Renderer;
            if (r == null) continue;
            if (!any) { b = new Bounds(r.bounds.center, r.bounds.size); any = true; }
            else b.Encapsulate(r.bounds);
        }
        return any;
    }

    /// <summary>
    /// Gives every mesh filter that has no collider a MeshCollider from its own mesh. It skips
    /// meshes whose renderer's largest size exceeds half the grid size. A mesh without a renderer
    /// always gets one.
    /// </summary>
    private static void EnsurePropCollider(Transform t)
    {
        if (t == null) return;
        float maxSize = DongLoader.GridSize * 0.5f;
        foreach (Component c in t.GetComponentsInChildren(typeof(MeshFilter)))
        {
            MeshFilter mf = c as MeshFilter;
            if (mf == null || mf.sharedMesh == null || mf.GetComponent(typeof(Collider)) != null)
                continue;
            Renderer r = mf.GetComponent(typeof(Renderer)) as Renderer;
            if (r != null)
            {
                Vector3 sz = r.bounds.size;
                if (Mathf.Max(sz.x, Mathf.Max(sz.y, sz.z)) > maxSize)
                    continue;
            }
            MeshCollider mcl = mf.gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
            if (mcl != null)
                mcl.sharedMesh = mf.sharedMesh;
        }
    }

    /// <summary>
    /// Destroys small renderer-less colliders that sit under worldBounds. Each must be centred
    /// within 40% of the extents plus 0.5 on X and Z, and have a footprint between 0.4 and 2.5
    /// times the box's larger horizontal size. Extents (2, _, 1) allow offsets of 1.3 and 0.9 and
    /// footprints from 1.6 to 10.
    /// </summary>
    private static void NeutralizeBakedColliders(Transform root, Bounds worldBounds, Transform keep)
    {
        if (root == null) return;
        float maxSize = DongLoader.GridSize * 0.5f;
        Component[] colls = root.GetComponentsInChildren(typeof(Collider), true);
        int removed = 0;
        for (int i = 0; i < colls.Length; i++)
        {
            Collider cc = colls[i] as Collider;
            if (cc == null || cc is TerrainCollider) continue;
            if (keep != null && cc.transform.IsChildOf(keep)) continue;
            if (cc.GetComponent(typeof(Renderer)) != null) continue;
            Vector3 sz = cc.bounds.size;
            if (Mathf.Max(sz.x, Mathf.Max(sz.y, sz.z)) > maxSize) continue;
            Vector3 cc0 = cc.bounds.center;
            Vector3 wc = worldBounds.center;
            Vector3 ext = worldBounds.extents;
            if (Mathf.Abs(cc0.x - wc.x) > ext.x * 0.4f + 0.5f || Mathf.Abs(cc0.z - wc.z) > ext.z * 0.4f + 0.5f) continue;
            float foot = Mathf.Max(sz.x, sz.z);
            float target = Mathf.Max(ext.x, ext.z) * 2f;
            if (foot < target * 0.4f || foot > target * 2.5f) continue;
            UnityEngine.Object.Destroy(cc);
            removed++;
        }
        if (removed > 0)
            Logger.LogWarning("MapOverlay: neutralized " + removed + " baked collider(s)");
    }

    /// <summary>
    /// Ids starting with "add:" are looked up by name. Other ids are slash-separated child indices
    /// from the root, such as "2/0/5". Any non-integer part or out-of-range index gives null.
    /// </summary>
    public static Transform ResolveId(Transform root, string id)
    {
        if (root == null || string.IsNullOrEmpty(id)) return null;
        if (id.StartsWith("add:")) return root.Find(id);
        Transform cur = root;
        string[] parts = id.Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            int idx;
            if (!int.TryParse(parts[i], out idx)) return null;
            if (idx < 0 || idx >= cur.childCount) return null;
            cur = cur.GetChild(idx);
        }
        return cur;
    }

    /// <summary>
    /// Builds the index path that ResolveId reads. It returns null when t is not under root, and an
    /// empty string when t is root.
    /// </summary>
    public static string GetIdPath(Transform t, Transform root)
    {
        if (t == null || root == null)
            return null;
        List<int> idx = new List<int>();
        Transform p = t;
        while (p != null && p != root)
        {
            Transform parent = p.parent;
            if (parent == null) return null;
            idx.Add(IndexInParent(p, parent));
            p = parent;
        }
        if (p != root) return null;
        idx.Reverse();
        string[] parts = new string[idx.Count];
        for (int i = 0; i < idx.Count; i++) parts[i] = idx[i].ToString();
        return string.Join("/", parts);
    }

    /// <summary>
    /// Linear search. It returns -1 only if child is not among parent's children.
    /// </summary>
    private static int IndexInParent(Transform child, Transform parent)
    {
        int n = parent.childCount;
        for (int i = 0; i < n; i++)
            if (parent.GetChild(i) == child) return i;
        return -1;
    }

    /// <summary>
    /// False for null or non-object data. Keys are checked through LitJson's IDictionary view.
    /// </summary>
    private static bool HasKey(JsonData d, string key)
    {
        return d != null && d.IsObject && ((IDictionary)d).Contains(key);
    }

    private static bool HasString(JsonData op, string key)
    {
        return HasKey(op, key) && op[key].IsString;
    }

    /// <summary>
    /// Needs an array of at least three items. Extra items are ignored, and v is zero on failure.
    /// </summary>
    private static bool TryVec3(JsonData op, string key, out Vector3 v)
    {
        v = Vector3.zero;
        if (!HasKey(op, key)) return false;
        JsonData a = op[key];
        if (a == null || !a.IsArray || a.Count < 3) return false;
        v = new Vector3(ToFloat(a[0]), ToFloat(a[1]), ToFloat(a[2]));
        return true;
    }

    /// <summary>
    /// Accepts double, int, long or numeric string values. Anything else, or null, gives 0.
    /// </summary>
    private static float ToFloat(JsonData d)
    {
        if (d == null) return 0f;
        if (d.IsDouble) return (float)(double)d;
        if (d.IsInt) return (int)d;
        if (d.IsLong) return (long)d;
        float f;
        if (d.IsString && float.TryParse((string)d, out f)) return f;
        return 0f;
    }
}
