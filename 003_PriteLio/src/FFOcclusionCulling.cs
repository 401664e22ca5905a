using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FFOcclusionCulling : CnBehaviour {
    public static bool EnablePropOcclusion = true;
    public static int PropOccludedCount = 0;
    public static bool diagDisabled = false;

    public class NpcEntry {
        public GameObject gameObject;
        public NpcMoveController npcMove;
        public Animation npcAnim;
        public PrintName npcPrintName;
        public VisibleNpc npcVisible;
    }

    public List<Renderer> propsToCull = new List<Renderer>();
    public List<NpcEntry> npcsToCull = new List<NpcEntry>();
    public List<Collider> collsToCull = new List<Collider>();
    public List<Terrain> terrainsToCull = new List<Terrain>();
    public List<EffectEmitterController> effsToCull = new List<EffectEmitterController>();
    public List<TreeWind> treeWindsToCull = new List<TreeWind>();
    Dictionary<Collider, byte> deadColliders = new Dictionary<Collider, byte>();
    Dictionary<EffectEmitterController, byte> deadEffects = new Dictionary<EffectEmitterController, byte>();

    public List<string> leavesTextures = new List<string> {
            "etc_tree_01.dds",
            "etc_tree_04.dds",
            "etc_tree_07.dds",
            "etc_tree_08.dds",
            "etc_tree_09.dds",
            "etc_tree_13.dds",
            "etc_tree_15.dds",
            "etc_tree_17.dds",
            "etc_tree_18.dds",
            "etc_tree_19d.dds",
            "etc_tree_20d.dds",
            "etc_tree_21d.dds",
            "sb_sbpg_tree_02-02.dds",
            "wd_wldc_tree_05.dds",
            "wd_jugw_tree_02_6.dds",
            "sb_sbpg_tree_02_03.dds",
            "wd_jugw_tree_02_6d.dds",
            "sb_otcd_school_tree_04.dds",
            "sb_otcd_school_tree_02.dds",
            "wd_dl_tree_02-1.dds",
            "wd_jugw_plant_02.dds",
            "wd_jugw_plant_01.dds",
            "wd_jugw_rare_oranism_01_05.dds",
            "wd_jugw_rare_oranism_01_05d.dds",
            "wd_jugw_rare_organism_02d.dds",
            "wd_jugw_plant_02d.dds",
            "wd_etc_tree01_03.dds",
            "wd_etc_tree01_01d.dds",
            "wd_etc_tree01_01.dds",
            "sb_sbkn_treehouse_branch01.dds"
    };

    FFDynamicEntityCulling FFDynamicEntityCulling;
    // number of objects to cull per frame
    int objectsPerFrame = 500;
    int npcsPerFrame = 2;
    int terrPerFrame = 1;
    int collPerFrame = 100;
    int effPerFrame = 5;
    int trWindPerFrame = 10;
    int currentIndex = 0;
    int currentNpcIndex = 0;
    int currentColIndex = 0;
    int currentTerrIndex = 0;
    int currentEffIndex = 0;
    int currentTrWindIndex = 0;
    float prepareTimer = 0f;
    float cullTimer = 0f;
    float logTimer = 0f;
    float lowerCullingTime = 0f;
    const float minCullFPS = 0.05f;
    const float maxCullFPS = 0.1f;
    const int minProps = 100;
    const int maxProps = 10000;

    float cullFPS = minCullFPS;
    float prepareFPS = 0.33333334f;
    float movementThresholdSqr = 10000f;  // Squared movement distance that triggers a new preparation
    float fovMultiplier = 1.3f;             // FOV multiplier

    Vector3 lastPlayerPosition = Vector3.zero;
    public Transform playerTransform;

    bool isReady = false;
    bool isPreparing = false;
    bool isLPreparing = false;
    bool anisoLevelApplied = false;
    private cnPlayerCamera cnPlayerCamera;

    private readonly List<int> skipCullingLayers = new List<int> {
        1,
        4,
        8,
        9,
        10,
        14,
    };
    // select which layers to cull by checking whether the gameobject's layer is in the list
    private readonly List<int> cullingLayers = new List<int> {
        0,
        11,
        12,
        15,
        16,
    };

    // ---------- Prop full-occlusion culling ----------
    // Was a prop hidden last pass? Combined with occlusion this frame => full hide/show decision.
    class PropOcc {
        public Renderer r;
        public bool hidden;
        public byte streak; // consecutive fully-occluded visible passes (hysteresis against flicker)
    }
    // Raycast layer mask: layers 0, 11, 12, 13 and 15.
    static readonly int propOccMask = 1 | (1 << 11) | (1 << 12) | (1 << 13) | (1 << 15);
    const int PROP_OCC_PER_FRAME = 6;        // round-robin work per pass
    const int PROP_OCC_RESTORE_PER_FRAME = 4;// ready-to-restore checks per pass (keeps visibility responsive)
    const float PROP_OCC_MIN_DIST_SQR = 20f * 20f; // ignore props too close to camera / player
    const float PROP_OCC_MAX_DIST_SQR = 200f * 200f; // ignore props beyond the sample range
    const float PROP_OCC_MIN_FOOT = 8f;      // XZ footprint threshold
    const float PROP_OCC_MIN_HEIGHT = 5f;    // height threshold

    /// <summary>
    /// A renderer qualifies only if its wider horizontal side is at least 8 and its height at least
    /// 5, so a 10 x 4 x 10 slab is never a candidate.
    /// </summary>
    static bool IsCullableSize(Bounds b) {
        Vector3 s = b.size;
        return Mathf.Max(s.x, s.z) >= PROP_OCC_MIN_FOOT && s.y >= PROP_OCC_MIN_HEIGHT;
    }
    const byte PROP_OCC_HIDE_STREAK = 2;     // hide only after N consecutive fully-occluded passes
    const float PROP_REGATHER_INTERVAL = 3f; // seconds between full rebuild of the candidate list
    float lastPropGather = -999f;
    int propOccIndex = 0;                    // round-robin cursor over propOccList (candidates)
    int propHiddenIndex = 0;                 // round-robin cursor over propHiddenList (hidden only)
    // candidates gathered in PrepareCullings
    readonly List<PropOcc> propOccList = new List<PropOcc>();
    // hidden subset maintained by the occlusion pass - restore is O(hidden), not O(all)
    readonly List<PropOcc> propHiddenList = new List<PropOcc>();

    public IEnumerator StopAndReset() {
        isPreparing = false;
        // Starting a preparation first refreshes the wind and terrain lists, so the UnCullObjects
        // loop below can reset them.
        Cached.MonoBehaviour.StartCoroutine(PrepareCullings());
        for (int i = 0; i < 5; i++) {
            UnCullObjects();
            yield return new WaitForSeconds(0.2f); // Interval to allow time for cleanup
        }
        isReady = false; // Reset the readiness flag
        RestoreAllPropOcc(); // Bring back any props hidden by the occlusion pass
        lastPlayerPosition = Vector3.zero; // Reset the last player position to handle updates properly
        ClearCulls(); // Clear existing culling data
        yield return null;
    }

    IEnumerator setup() {
        while (playerTransform == null) {
            playerTransform = UserContainer.GetPlayer();
            yield return new WaitForSeconds(0.5f);
        }
        // gate the first occlusion pass on menu-free, non-loading play state
        while (!GameFrame.IsReadyForPlay()) {
            yield return new WaitForSeconds(0.5f);
        }
        // prepare
        cnPlayerCamera = Cached.MainCamera.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
        isReady = true; // Set the readiness flag to true once setup is complete
    }

    public IEnumerator persistentSetup() {
        int i = 0;
        while (i < 3) {
            Setup();
            yield return new WaitForSeconds(1);
            i++;
        }
    }

    public void PersistentSetup() {
        Cached.MonoBehaviour.StartCoroutine(persistentSetup());
    }

    public void Setup() {
        if (cntutorialscript.bTutorial) {
            Logger.LogError("Cannot setup ffOccCulling during tutorial!");
            return;
        }
        isReady = false;
        isPreparing = false;
        anisoLevelApplied = false; // If new textures are loaded, the aniso level needs to be updated
        playerTransform = null;
        lastPlayerPosition = Vector3.zero;
        ClearCulls(); // Initial clearing of existing culling data
        // This must run before anything wipes propOccList, otherwise props it had disabled could
        // never be turned back on.
        RestoreAllPropOcc(); // Never carry prop hiding across a scene change
        ClearLowerCulls();
        Cached.MonoBehaviour.StartCoroutine(setup());
        if (!EffectController.isCleanupRunning) {
            Cached.MonoBehaviour.StartCoroutine(EffectController.CleanupExpiredEffects());
            EffectController.isCleanupRunning = true;
        }
    }

    void AddDeadCollider(Collider coll) {
        if (deadColliders.ContainsKey(coll)) {
            return;
        }
        deadColliders.Add(coll, 0);
    }

    void RestoreDeadColliders() {
        foreach (KeyValuePair<Collider, byte> kvp in deadColliders) {
            Collider coll = kvp.Key;
            if (coll == null || coll.gameObject == null) {
                continue;
            }
            if (!coll.gameObject.active) {
                coll.gameObject.active = true;
            }
        }
        deadColliders.Clear();
    }

    /* EFFECTS */
    void AddDeadEffect(EffectEmitterController eff) {
        if (deadEffects.ContainsKey(eff)) {
            return;
        }
        deadEffects.Add(eff, 0);
    }

    void RestoreDeadEffects() {
        foreach (KeyValuePair<EffectEmitterController, byte> kvp in deadEffects) {
            EffectEmitterController eff = kvp.Key;
            if (eff == null || eff.gameObject == null) {
                continue;
            }
            if (!eff.gameObject.active) {
                eff.gameObject.active = true;
            }
        }
        deadColliders.Clear();
    }

    void UpdateCullFPS() {
        // Clamp the number of props within the defined range
        int clampedProps = Mathf.Clamp(this.propsToCull.Count, 100, 10000);

        // Calculate the relative position of clampedProps within the range [100, 10000]
        float lerpFactor = (clampedProps - 100) / (10000f - 100);

        // Use linear interpolation to calculate the new cullFPS value
        this.cullFPS = Mathf.Lerp(0.05f, 0.1f, lerpFactor);
    }

    public void ClearCulls() {
        terrainsToCull.Clear();
        treeWindsToCull.Clear();
    }

    // Make sure every hidden prop is back. Call before any path that wipes propOccList,
    // or a hidden prop would stay gone forever.
    void RestoreAllPropOcc() {
        for (int i = 0; i < propOccList.Count; i++) {
            PropOcc e = propOccList[i];
            if (e != null && e.r != null && e.hidden) {
                e.r.enabled = true;
                e.hidden = false;
            }
        }
        propOccList.Clear();
        propHiddenList.Clear();
        propOccIndex = 0;
        propHiddenIndex = 0;
        lastPropGather = -999f;
        PropOccludedCount = 0;
    }

    public void ClearLowerCulls() {
        npcsToCull.Clear();
        effsToCull.Clear();
        RestoreDeadEffects();
    }

    public IEnumerator PrepareLowerCullings() {
        yield break;
    }

    // Preparing lists
    public IEnumerator PrepareCullings() {
        if (isPreparing) {
            yield break;
        }
        isPreparing = true;
        int leaveCnt = 0;
        try {
            ClearCulls();
            // props: the candidate list is rebuilt at most every PROP_REGATHER_INTERVAL seconds
            bool gatherProps = EnablePropOcclusion && (Time.time - lastPropGather) >= PROP_REGATHER_INTERVAL;
            if (gatherProps) {
                lastPropGather = Time.time;
                // Hidden entries are kept so they stay reachable and can be restored; only visible
                // or destroyed entries are dropped before the list is rebuilt.
                for (int i = propOccList.Count - 1; i >= 0; i--) {    // drop non-hidden dead entries
                    PropOcc e = propOccList[i];
                    if (e == null || e.r == null || !e.hidden) propOccList.RemoveAt(i);
                }
                // propHiddenList keeps its hidden entries (still referenced)
            }
            // one pass over all renderers for prop candidates and tree leaves,
            // chunked so a heavy map never single-frame-stalls on this coroutine
            DongProfiler.Activity = "occl-find";
            Renderer[] allRendSnap = (Renderer[])FindObjectsOfType(typeof(Renderer));
            DongProfiler.Activity = "occl-prepare";
            for (int ri = 0; ri < allRendSnap.Length; ri++) {
                // Yielding every 256 renderers spreads the scan across frames; isPreparing stays
                // set the whole time, so CullObjects does nothing until it finishes.
                if ((ri & 255) == 0) yield return null; // cooperative chunking
                Renderer rend = allRendSnap[ri];
                if (rend == null) continue;
                if (gatherProps && rend.enabled && cullingLayers.Contains(rend.gameObject.layer) && IsCullableSize(rend.bounds)) {
                    PropOcc candidate = new PropOcc();
                    candidate.r = rend;
                    candidate.hidden = false;
                    candidate.streak = 0;
                    propOccList.Add(candidate);
                }
                Material wm = rend.sharedMaterial;
                if (wm != null && wm.name.IndexOf("_tree") != -1) {
                    Texture texture = wm.mainTexture;
                    if (texture != null) {
                        string tname = texture.name.ToLower();
                        if (leavesTextures.Contains(tname)) {
                            TreeWind tw = CnComponentManager.GetCnComponent<TreeWind>(rend.gameObject);
                            if (tw == null) {
                                // A newly added wind component starts disabled; CullObjects
                                // enables it only once it passes the distance and view check.
                                tw = CnComponentManager.AddCnComponent<TreeWind>(rend.gameObject, Enums.GUIType.None);
                                tw.isEnabled = false;
                            }
                            treeWindsToCull.Add(tw);
                            leaveCnt++;
                        }
                    }
                }
            } // end bulk renderer pass (propOcc + weather leaves)
            // terrain
            DongProfiler.Activity = "occl-terrain";
            Terrain[] allTerrSnap = (Terrain[])FindObjectsOfType(typeof(Terrain));
            for (int ti = 0; ti < allTerrSnap.Length; ti++) {
                Terrain del = allTerrSnap[ti];
                terrainsToCull.Add(del);
                if (del.heightmapPixelError != cnOption.graphicOption.heightmapPixelError) {
                    del.heightmapPixelError = cnOption.graphicOption.heightmapPixelError;
                }
                if (del.basemapDistance != cnOption.graphicOption.basemapDistance) {
                    del.basemapDistance = cnOption.graphicOption.basemapDistance;
                }
            }
            // anisoLevel: applied once per setup to every loaded texture
            if (!anisoLevelApplied) {
                DongProfiler.Activity = "occl-aniso";
                int aniI = 0;
                // This covers every loaded texture, not only those in the scene, and the
                // anisoLevelApplied flag limits it to one run per Setup.
                foreach (Texture tex in FindObjectsOfTypeAll(typeof(Texture))) {
                    if (tex == null) continue;
                    tex.anisoLevel = 16;
                    if ((++aniI & 255) == 0) yield return null; // cooperative chunking
                }
                anisoLevelApplied = true;
            }
        } finally {
            Logger.LogWarning("Prepared: " + leaveCnt + " tree leaves and aniso level updated");
            DongProfiler.Activity = null;
            isPreparing = false;
        }
    }

    public void UnCullObjects() {
        for (int i = 0; i < terrainsToCull.Count; i++) {
            Terrain terr = terrainsToCull[i];
            if (terr != null && terr.gameObject != null) {
                if (terr.heightmapPixelError != cnOption.graphicOption.heightmapPixelError) {
                    terr.heightmapPixelError = cnOption.graphicOption.heightmapPixelError;
                }
                if (terr.basemapDistance != cnOption.graphicOption.basemapDistance) {
                    terr.basemapDistance = cnOption.graphicOption.basemapDistance;
                }
            }
        }
        for (int i = 0; i < treeWindsToCull.Count; i++) {
            TreeWind windCache = treeWindsToCull[i];
            windCache.isEnabled = false;
        }
    }

    // Actual culling functions =========================================
    public void CullObjects() {
        if (isPreparing) {
            return;
        }
        // for tree wind effects
        int cnt = 0;
        Vector3 playerPosition = playerTransform.position;
        Vector3 cameraPos = Cached.MainCamera.transform.position;
        while (currentTrWindIndex < treeWindsToCull.Count && cnt < trWindPerFrame) {
            TreeWind windCache = treeWindsToCull[currentTrWindIndex];
            currentTrWindIndex++;
            cnt++;
            if (windCache == null || windCache.GameObject == null) {
                continue;
            }
            Transform transform = windCache.Transform;
            if (transform == null) {
                continue;
            }
            Renderer rendererCache = transform.renderer;
            if (rendererCache == null) {
                continue;
            }
            Vector3 tPos = transform.position;
            float dx = cameraPos.x - tPos.x;
            float dy = cameraPos.y - tPos.y;
            float dz = cameraPos.z - tPos.z;
            float dst = dx * dx + dy * dy + dz * dz;
            // 10000 is 100 squared, so wind runs only within 100 units of the camera and only when
            // at least one bounds corner is in view.
            bool isInSight = IsAnyBoundsPointVisible(rendererCache.bounds) && dst < 10000;  // 100*100 is square distance, meaning true distance: 100
            windCache.isEnabled = isInSight;
        }

        // The index wraps only after the list is finished, so each wind entry is rechecked every
        // ceil(count / 10) cull ticks.
        if (currentTrWindIndex >= treeWindsToCull.Count) {
            currentTrWindIndex = 0;
        }
    }

    // Round-robin occlusion pass: first re-checks hidden props (restore when no longer
    // fully occluded), then samples candidates and hides those occluded long enough.
    void PropOcclusionPass() {
        if (!EnablePropOcclusion) {
            return;
        }
        if (playerTransform == null || Cached.MainCamera == null) {
            return;
        }
        Vector3 camPos = Cached.MainCamera.transform.position;

        // restore checks over hidden props
        int checkedCount = 0;
        int visited = 0;
        // Capping visits at 32 bounds the loop even when many entries are dropped by RemoveAt
        // without counting as checked.
        while (checkedCount < PROP_OCC_RESTORE_PER_FRAME && propHiddenList.Count > 0 && visited < 32) {
            visited++;
            if (propHiddenIndex >= propHiddenList.Count) {
                propHiddenIndex = 0;
            }
            PropOcc hiddenEntry = propHiddenList[propHiddenIndex];
            // Entries whose renderer is gone or that were already shown again are removed here;
            // the count drops only when the entry was still marked hidden, so it matches the
            // hidden set.
            if (hiddenEntry == null || hiddenEntry.r == null || !hiddenEntry.hidden) {
                if (hiddenEntry != null && hiddenEntry.hidden) {
                    hiddenEntry.hidden = false;
                    PropOccludedCount--;
                }
                // After RemoveAt the next entry moves into the same slot, so the index is
                // deliberately left unchanged.
                propHiddenList.RemoveAt(propHiddenIndex);
                continue;
            }
            Bounds hb = hiddenEntry.r.bounds;
            Vector3 hc = hb.center;
            float hx = camPos.x - hc.x;
            float hy = camPos.y - hc.y;
            float hz = camPos.z - hc.z;
            float hDst = hx * hx + hy * hy + hz * hz;
            // The prop stays hidden only while it is in view, within 20 to 200 units of the camera
            // and fully blocked; failing any one of these brings it back.
            bool stillOccluded = IsVisibleToMainCamera(hc, -1f, 1f) && hDst >= PROP_OCC_MIN_DIST_SQR && hDst <= PROP_OCC_MAX_DIST_SQR && IsPropFullyOccluded(hb, camPos);
            checkedCount++;
            if (!stillOccluded) {
                hiddenEntry.r.enabled = true;
                hiddenEntry.hidden = false;
                hiddenEntry.streak = 0;
                PropOccludedCount--;
                propHiddenList.RemoveAt(propHiddenIndex);
            } else {
                propHiddenIndex++;
            }
        }

        // occlusion checks over candidates
        int processed = 0;
        while (processed < PROP_OCC_PER_FRAME && propOccList.Count > 0) {
            if (propOccIndex >= propOccList.Count) {
                propOccIndex = 0;
                // Reaching the end of the list resets the cursor and ends this pass, so one call
                // never wraps around and samples the same props twice.
                return;
            }
            PropOcc entry = propOccList[propOccIndex++];
            processed++;
            // Hidden props are rechecked only by the restore loop above, and props disabled by
            // other code are left untouched.
            if (entry == null || entry.r == null || entry.hidden || !entry.r.enabled) {
                continue;
            }
            Bounds b = entry.r.bounds;
            Vector3 c = b.center;
            float dx = camPos.x - c.x;
            float dy = camPos.y - c.y;
            float dz = camPos.z - c.z;
            float dst = dx * dx + dy * dy + dz * dz;
            if (!IsVisibleToMainCamera(c, -1f, 1f) || dst < PROP_OCC_MIN_DIST_SQR || dst > PROP_OCC_MAX_DIST_SQR) {
                entry.streak = 0;
            } else if (IsPropFullyOccluded(b, camPos)) {
                // The byte saturates at 255 and never wraps back to 0.
                if (entry.streak < 255) {
                    entry.streak++;
                }
                // With a threshold of 2 a prop must be fully blocked on two samples in a row; any
                // visible or out-of-range sample resets the streak, which prevents flicker.
                if (entry.streak >= PROP_OCC_HIDE_STREAK) {
                    entry.r.enabled = false;
                    entry.hidden = true;
                    PropOccludedCount++;
                    propHiddenList.Add(entry);
                }
            } else {
                entry.streak = 0;
            }
        }
    }

    public override void Update() {
        if (diagDisabled) return; // test-only kill switch
        if (!isReady || playerTransform == null) {
            return;
        }

        if (!GameFrame.IsReadyForPlay()) {
            return;
        }

        if (cntutorialscript.bTutorial) {
            return;
        }

        // re-check: the player may have been destroyed during the current Update dispatch
        if (playerTransform == null || playerTransform.Equals(null)) { return; }

        float deltaTime = Time.deltaTime;
        cullTimer += deltaTime;
        prepareTimer += deltaTime;
        logTimer += deltaTime;
        try {
            if (cullTimer >= cullFPS) {
                float __t0 = Time.realtimeSinceStartup;
                CullObjects();
                DongProfiler.AddTime("occl-cull", Time.realtimeSinceStartup - __t0);
                cullTimer = 0;
            }
            float __t1 = Time.realtimeSinceStartup;
            PropOcclusionPass();
            DongProfiler.AddTime("occl-props", Time.realtimeSinceStartup - __t1);

            // Subtracting prepareFPS instead of zeroing it keeps the cadence after a long frame;
            // the actual preparation starts only once the player has moved 100 units, since the
            // threshold is 10000 squared.
            while (prepareTimer >= prepareFPS) {
                Vector3 currentPlayerPosition = playerTransform.position;

                // PrepareCullings() now only on big movement
                if ((currentPlayerPosition - lastPlayerPosition).sqrMagnitude >= movementThresholdSqr) {
                    Cached.MonoBehaviour.StartCoroutine(PrepareCullings());  // lod update
                    lastPlayerPosition = currentPlayerPosition;
                }
                prepareTimer -= prepareFPS;
            }
        } catch (Exception e) {
            Logger.LogError("ManualOcc() ERR: " + e);
        }
    }

    // Hide a prop only when EVERY one of its 8 bounds corners is occluded.
    // Ray stops 0.3 short of the camera.
    bool IsPropFullyOccluded(Bounds b, Vector3 camPos) {
        Vector3 min = b.min, max = b.max, c = b.center;
        // Bits 0, 1 and 2 of i choose min or max on x, y and z, so the values 0 to 7 cover all
        // eight corners of the box.
        for (int i = 0; i < 8; i++) {
            Vector3 p = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            // nudge the ray origin away from the center so it starts outside the
            // box and the prop's own collider does not self-block
            Vector3 dIn = p - c; float dInM = dIn.magnitude;
            // Moving each corner 0.4 outward along the centre-to-corner direction keeps the ray
            // from starting inside the prop's own collider, which would count as a hit and hide
            // the prop wrongly.
            Vector3 p2 = dInM > 0.001f ? p + dIn * (0.4f / dInM) : p;
            Vector3 dToCam = camPos - p2;
            float dist = dToCam.magnitude;
            // Within 0.6 of the camera the ray, shortened by 0.3 below, has almost no length left,
            // so the prop is treated as visible.
            if (dist <= 0.6f) return false; // too close to camera to judge -> keep visible
            // A single clear corner ray is enough to keep the prop shown; it counts as hidden only
            // when all eight rays hit something on the mask layers.
            if (!Physics.Raycast(p2, dToCam / dist, dist - 0.3f, propOccMask)) return false;
        }
        return true;
    }

    // visible if ANY bounds corner is on camera-visible side + in screen FOV -
    // a tall object must not pop out when only its center is judged
    bool IsAnyBoundsPointVisible(Bounds bounds) {
        if (Cached.MainCamera == null) { return false; }
        Vector3 min = bounds.min, max = bounds.max;
        for (int i = 0; i < 8; i++) {
            Vector3 p = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            if (IsVisibleToMainCamera(p, 1f, 1f)) return true;
        }
        return false;
    }

    bool IsVisibleToMainCamera(Vector3 tVec, float custMultiplier = 40f, float custFovMultiplier = 0f) {
        if (Cached.MainCamera == null) { return false; }

        // if the squared distance to the player is within custMultiplier * farClipPlane, it's visible. Skipped when custMultiplier <= 0.
        if (custMultiplier > 0) {
            // The value is compared with farClipPlane times the multiplier, not with its square,
            // so the radius is sqrt(farClipPlane * m); a negative multiplier skips this shortcut.
            if ((playerTransform.position - tVec).sqrMagnitude <= Cached.MainCamera.farClipPlane * custMultiplier) { 
                return true;
            }
        }

        // false if behind camera
        Vector3 tVecFromCam = tVec - Cached.MainCamera.transform.position;
        if (Vector3.Dot(Cached.MainCamera.transform.forward, tVecFromCam) < 0) {
            return false;
        }

        Vector3 direction = (tVec - Cached.MainCamera.transform.position).normalized;
        float angle = Vector3.Angle(Cached.MainCamera.transform.forward, direction);
        float newFov = Cached.MainCamera.fieldOfView * (custFovMultiplier > 0 ? custFovMultiplier : fovMultiplier);

        // if outside custFovMultiplier * actual FOV, it's not visible:
        if (angle > newFov) {
            return false;
        }

        return true;
    }
}
