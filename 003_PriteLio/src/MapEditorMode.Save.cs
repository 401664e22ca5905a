/*
 * Saves the map editor's edits for a dong and sends them to the hosting page. Save first merges
 * any saved overlay record into the in-memory edit state, so earlier edits are written again. It
 * then builds the overlay JSON by hand: deletes, transform edits, added props, terrain heights and
 * splat, flags, environment and groups. It also builds a collision sidecar of yawed boxes in
 * server coordinates from colliders and obstacle props. Payloads are base64-encoded and go out
 * through Application.ExternalCall, either in one call or as 4096-character chunks that
 * PumpSendQueue drains one per call.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MapEditorMode : CnBehaviour {

    /// <summary>
    /// Merges the saved record for this prefix into the edit lists and dictionaries. List merges
    /// skip entries already present; dictionary merges overwrite. Once a record is found,
    /// m_overlaySeeded makes later calls return at once.
    /// </summary>
    private void SeedFromOverlay(string prefix) {
        if (m_overlaySeeded) return;
        MapOverlay.EditorOverlayRecord rec;
        if (MapOverlay.EditorRecords == null || !MapOverlay.EditorRecords.TryGetValue(prefix, out rec) || rec == null) return;

        // The flag is set only after a record is found, so a prefix with no record yet lets a
        // later call seed once one exists.
        m_overlaySeeded = true;
        for (int i = 0; i < rec.trs.Count; i++) {
            Transform t = rec.trs[i];
            if (t != null && !m_edited.Contains(t)) m_edited.Add(t);
            // Pre-applied props: after a reload the scene is fresh, so everything in
            // the record must be painted (idempotent for the same session).
            if (t != null) m_shadowPainted[t] = true;
        }
        // Deleted ids are appended only if not already present, so reseeding cannot duplicate
        // delete ops in BuildJson.
        for (int i = 0; i < rec.deleted.Count; i++) {
            string id = rec.deleted[i];
            if (id != null && !m_deletedIds.Contains(id)) m_deletedIds.Add(id);
        }
        for (int i = 0; i < rec.added.Count; i++) {
            Transform t = rec.added[i];
            if (t == null) continue;
            bool dup = false;
            // Linear duplicate check on the transform, because m_added holds AddedProp entries
            // rather than transforms.
            for (int k = 0; k < m_added.Count; k++) if (m_added[k].t == t) { dup = true; break; }
            if (dup) continue;
            AddedProp ap = new AddedProp();
            ap.t = t;
            // addedSrc and addedAsset run parallel to added by index; if either list is shorter,
            // the missing value becomes null.
            ap.srcId = (i < rec.addedSrc.Count) ? rec.addedSrc[i] : null;
            ap.asset = (i < rec.addedAsset.Count) ? rec.addedAsset[i] : null;
            m_added.Add(ap);
            int num;
            // Keeps m_addCounter past every "add:N" name seen. For example, "add:7" with the
            // counter at 3 sets it to 8, so new props get unused names. Names whose suffix is not
            // an integer are ignored.
            if (t.name != null && t.name.StartsWith("add:")
                && int.TryParse(t.name.Substring(4), out num) && num >= m_addCounter) m_addCounter = num + 1;
        }
        for (int i = 0; i < rec.noShadow.Count; i++) {
            string id = rec.noShadow[i];
            if (id != null) m_noShadowIds[id] = true;
        }
        for (int i = 0; i < rec.noCollision.Count; i++) {
            string id = rec.noCollision[i];
            if (id != null) m_noCollisionIds[id] = true;
        }
        for (int i = 0; i < rec.hidden.Count; i++) {
            string id = rec.hidden[i];
            if (id != null) m_hiddenIds[id] = true;
        }
        // Environment values are taken only when the record marks them as set. Otherwise the
        // current environment state stays, and m_envSet keeps its value, which decides whether
        // AppendEnv writes anything.
        if (rec.envSet) {
            m_envFog = rec.envFog; m_envSky = rec.envSky; m_envLight = rec.envLight; m_envFogDepth = rec.envDepth; m_envSet = true; m_envInit = true;
            m_envWeather = rec.envWeather; m_envWSpeed = rec.envWSpeed; m_envWAmount = rec.envWAmount;
            m_envWTex = rec.envWTex; m_envWSize = rec.envWSize; m_envWSizeRand = rec.envWSizeRand;
            m_envWTexName = rec.envWTexName ?? "";
            m_envBloomSet = rec.envBloomSet; m_envBloom = rec.envBloom; m_envBloomColor = rec.envBloomColor;
            m_envAmbLightSet = rec.envAmbLightSet; m_envAmbLight = rec.envAmbLight;
            m_envGradeSet = rec.envGradeSet; m_envGSat = rec.envGSat; m_envGCon = rec.envGCon; m_envGBri = rec.envGBri;
                m_envGTintAmt = rec.envGTintAmt; m_envGVig = rec.envGVig; m_envGVigSoft = rec.envGVigSoft; m_envGTint = rec.envGTint;
            m_envFxType = rec.envFxType; m_envFxCol = rec.envFxCol;
            // Copies the four fx parameters into the existing m_envFxP array instead of replacing
            // the array.
            for (int fi = 0; fi < 4; fi++) m_envFxP[fi] = rec.envFxP[fi];
        }
        // Groups are stored as id paths and resolved against the current dong root. Ids that do
        // not resolve and duplicate transforms are dropped, and a group left with fewer than two
        // members is discarded.
        Transform rootS = CurrentDongRoot();
        for (int gi = 0; gi < rec.groups.Count; gi++) {
            string[] ids = rec.groups[gi];
            List<Transform> g = new List<Transform>();
            for (int ii = 0; ii < ids.Length; ii++) {
                Transform t = MapOverlay.ResolveId(rootS, ids[ii]);
                if (t != null && !g.Contains(t)) g.Add(t);
            }
            if (g.Count >= 2) m_groups.Add(g);
        }
        // Runs over every record, not only this prefix, so flatten masks and layer swaps of
        // neighbouring dongs are loaded too.
        SeedLmFlatFromRecords();
        Debug.LogWarning("[MapEditor] seeded from overlay: trs=" + rec.trs.Count + " del=" + rec.deleted.Count
            + " add=" + rec.added.Count + " noshadow=" + rec.noShadow.Count);
        m_seedInfo = "seed trs=" + rec.trs.Count + " add=" + rec.added.Count + " nosh=" + rec.noShadow.Count
            + " nocoll=" + rec.noCollision.Count + " grp=" + rec.groups.Count;
        // Only when shadows are shown: re-show the edited props and queue healing for the props
        // just marked as painted.
        if (m_shadowsOn) { LightmapShadows.ShowEdited(); QueueHealAllMarked(); }
    }

    /// <summary>
    /// Loads flatten masks, multipliers and layer swaps from every record onto the matching
    /// terrain. Keys "Map_X_Y" or "X_Y" become tile coordinates, so "Map_3_5" gives tx=3, ty=5. A
    /// key that does not split into exactly two integers is skipped. Each terrain is filled only if
    /// it has no entry yet, so in-session changes are kept over saved ones.
    /// </summary>
    private void SeedLmFlatFromRecords() {
        if (MapOverlay.EditorRecords == null) return;
        foreach (KeyValuePair<string, MapOverlay.EditorOverlayRecord> rp in MapOverlay.EditorRecords) {
            MapOverlay.EditorOverlayRecord r = rp.Value;
            if (r == null || rp.Key == null) continue;
            // A record with neither a mask nor swaps contributes nothing, not even its multiplier.
            if (r.lmflat == null && (r.layerSwaps == null || r.layerSwaps.Count == 0)) continue;
            string[] p = (rp.Key.StartsWith("Map_") ? rp.Key.Substring(4) : rp.Key).Split('_');
            int tx, ty;
            if (p.Length != 2 || !int.TryParse(p[0], out tx) || !int.TryParse(p[1], out ty)) continue;
            Terrain tn = FindTerrain(tx, ty);
            if (tn == null) continue;
            if (!m_lmMul.ContainsKey(tn)) m_lmMul[tn] = r.lmflatMul;
            // A new list is built, but the int[] entries are the same arrays as in the record.
            if (r.layerSwaps != null && r.layerSwaps.Count > 0 && !m_layerSwaps.ContainsKey(tn))
                m_layerSwaps[tn] = new List<int[]>(r.layerSwaps);
            if (r.lmflat != null && !m_lmFlat.ContainsKey(tn)) {
                m_lmFlat[tn] = r.lmflat;
                // The mask is registered with LightmapShadows only when it is first stored,
                // together with its width and height.
                LightmapShadows.SetFlattenMaskRef(tn, r.lmflat, r.lmflatW, r.lmflatH);
            }
        }
    }

    /// <summary>
    /// The order matters. Seeding runs before BuildJson so the new overlay still contains edits
    /// from earlier saves. Then the collision sidecar is queued, other touched terrains are
    /// written, and NPCs are saved last.
    /// </summary>
    private void Save() {
        Transform root = CurrentDongRoot();
        // Without a root there is nothing to resolve ids against, so nothing is saved at all,
        // including NPCs.
        if (root == null) { Debug.LogWarning("[MapEditor] Save: dong root missing"); return; }
        // Reset before BuildJson; whatever value it holds at the end becomes part of
        // m_saveStatus2.
        m_lastGrassDbg = "grass: (append not reached)";
        string prefix = DongLoader.GetPrefix(TargetX, TargetY);
        Terrain target = FindTerrain(TargetX, TargetY);
        SeedFromOverlay(prefix);
        // Called again even though seeding already calls it. Its ContainsKey guards make the
        // second run change nothing that is already stored.
        SeedLmFlatFromRecords();
        SaveOverlay(prefix, BuildJson(root, prefix, target));

        // Build "bounding boxes + player-pass" sidecar and ship it to the server data folder.
        ExportServerCollision(root, prefix);

        // Save terrain data for every other dong that was edited, painted or grassed,
        // not just the active terrain.
        List<Terrain> fts = new List<Terrain>(m_editedTerrains.Keys);
        // Union of the edited, painted and grassed terrain sets, with duplicates removed through
        // List.Contains.
        foreach (Terrain ft in m_paintedTerrains.Keys) if (ft != null && !fts.Contains(ft)) fts.Add(ft);
        foreach (Terrain ft in m_grassedTerrains.Keys) if (ft != null && !fts.Contains(ft)) fts.Add(ft);
        for (int fi = 0; fi < fts.Count; fi++) {
            Terrain ft = fts[fi];
            // The target terrain is skipped because its terrain data already went into the full
            // overlay above.
            if (ft == null || ft == target) continue;
            // Tile coordinates come from the world position divided by the grid size and truncated
            // toward zero. For example, with a grid size of 256, x = 600 gives tile 2.
            int ftx = (int)(ft.transform.position.x / DongLoader.GridSize);
            int fty = (int)(ft.transform.position.z / DongLoader.GridSize);
            string fpre = DongLoader.GetPrefix(ftx, fty);
            SaveOverlay(fpre, BuildTerrainOnlyJson(fpre, ft));
        }
        m_saveStatus2 = "[gridpaint-v198] tgtT=" + (target != null ? target.name : "NULL") + " | " + m_lastGrassDbg;
        // Frame countdown that keeps the status line visible.
        m_saveStatus2Frames = 700;
        SaveNpcs();
    }

    // ---- server collision sidecar (bounding_boxes + player_pass) ------------------------------

    private void ExportServerCollision(Transform dongRoot, string prefix) {
        // Writes {"dong":prefix,"boxes":[...]}, where each box has a center, a size and a yaw,
        // from two passes: colliders, then obstacle meshes. Both passes share a limit of 20000
        // boxes. The result is always sent chunked, whatever its size.
        m_saveStatusFrames = 600; m_saveStatus = "[gridpaint-v198] S1 enter export"; // localize a silent hang
        // An empty path stops the export before any work is done and tells the user where to set
        // it.
        if (m_serverColPath == null || m_serverColPath.Length == 0) { m_saveStatus = "[gridpaint-v198] Server col: PATH EMPTY — set it in Config tab"; return; }
        m_saveStatus = "[gridpaint-v198] S2 path=" + m_serverColPath;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("{\"dong\":\"").Append(prefix).Append("\",\"boxes\":[");
        bool first = true;
        int count = 0;

        // Transforms of mesh props the user explicitly marked pass-through —
        // these are excluded from both the collider and the prop pass.
        Dictionary<Transform, bool> excl = new Dictionary<Transform, bool>();
        // Builds the exclusion set from the no-collision ids. Every MeshFilter and Collider
        // transform under each resolved prop is marked, including inactive children. Ids that no
        // longer resolve are skipped.
        foreach (KeyValuePair<string, bool> nc in m_noCollisionIds) {
            Transform t = MapOverlay.ResolveId(dongRoot, nc.Key);
            if (t == null) continue;
            Component[] mfs = t.GetComponentsInChildren(typeof(MeshFilter), true);
            for (int x = 0; x < mfs.Length; x++) {
                MeshFilter mf = mfs[x] as MeshFilter;
                if (mf != null) excl[mf.transform] = true;
            }
            // Colliders under the prop are excluded too, including ones on objects without a mesh.
            Component[] ccs = t.GetComponentsInChildren(typeof(Collider), true);
            for (int x = 0; x < ccs.Length; x++) if (ccs[x] != null) excl[ccs[x].transform] = true;
        }

        // 1) Explicit world colliders. Terrain colliders are skipped.
        float obsMax = MapOverlay.ObstacleMaxFootprint();
        List<Bounds> coverCols = new List<Bounds>(); // renderer-less collider volumes within the obstacle footprint
        // The true argument includes colliders on inactive objects. The collider's enabled flag is
        // not checked here.
        Component[] cols = dongRoot.GetComponentsInChildren(typeof(Collider), true);
        // The shared count stops this pass, and the next one, once 20000 boxes have been written.
        for (int ci = 0; ci < cols.Length && count < 20000; ci++) {
            Collider c = cols[ci] as Collider;
            if (c == null || c is TerrainCollider) continue;
            if (excl.ContainsKey(c.transform)) continue;
            // A collider without a renderer on the same object becomes a cover volume only if its
            // larger XZ extent fits obsMax. For example, an XZ size of 3 by 5 with obsMax 4 is not
            // a cover. Every such collider is still written as a box.
            if (c.GetComponent(typeof(Renderer)) == null) {
                if (Mathf.Max(c.bounds.size.x, c.bounds.size.z) <= obsMax) coverCols.Add(c.bounds);
            }
            Vector3 ctr, sz, rot;
            if (!ColliderToOBB(c, out ctr, out sz, out rot)) continue;
            AppendBox(sb, ref first, ctr, sz, rot);
            count++;
        }

        // 2) Terrain-prop obstacles. Skip: pass-through list, disabled renderers and
        //    anything MapOverlay.IsObstacleProp rejects.
        Component[] mfsAll = dongRoot.GetComponentsInChildren(typeof(MeshFilter));
        for (int mi = 0; mi < mfsAll.Length && count < 20000; mi++) {
            MeshFilter mf = mfsAll[mi] as MeshFilter;
            if (mf == null || mf.sharedMesh == null) continue;
            if (excl.ContainsKey(mf.transform)) continue;
            Renderer r = mf.GetComponent(typeof(Renderer)) as Renderer;
            if (r == null || !r.enabled) continue;
            if (!MapOverlay.IsObstacleProp(r)) continue;

            // A prop whose center lies inside the XZ footprint of a renderer-less
            // collider volume is already represented by that collider. Skip it.
            Vector3 bc = r.bounds.center;
            bool inCol = false;
            for (int q = 0; q < coverCols.Count; q++) {
                Bounds cb = coverCols[q];
                if (bc.x >= cb.min.x && bc.x <= cb.max.x && bc.z >= cb.min.z && bc.z <= cb.max.z) { inCol = true; break; }
            }
            if (inCol) continue;

            Vector3 ctr, sz, rr;
            // PropToOBB measures from the first mesh found under this transform, which is usually
            // the MeshFilter's own object.
            if (!PropToOBB(mf.transform, out ctr, out sz, out rr)) continue;
            AppendBox(sb, ref first, ctr, sz, rr);
            count++;
        }
        sb.Append("]}");
        // The whole JSON is encoded as UTF-8 and then base64, so the payload sent out contains
        // only base64 characters.
        string b64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(sb.ToString()));
        // Backslashes become forward slashes and trailing slashes are dropped, so "C:\data\"
        // becomes "C:/data".
        string dir = m_serverColPath.Replace("\\", "/").TrimEnd('/');
        m_saveStatus = "[gridpaint-v198] S3 built " + count + " boxes, b64=" + b64.Length + " -> " + dir;
        QueueChunked("__SRVCOL__", prefix, b64, dir);
        m_saveStatus = "[gridpaint-v198] server col queued (" + count + " boxes, b64=" + b64.Length + ")";
    }

    /// <summary>Queue a large blob (overlay JSON / server-col sidecar) as 4 KB
    /// chunks with a shared generation, each chunk queued three times.</summary>
    private void QueueChunked(string sentinel, string prefix, string b64, string dir) {
        // The chunk count is the ceiling of the length divided by 4096. For example, 9000
        // characters give (9000+4095)/4096 = 3 chunks of 4096, 4096 and 808. An empty string still
        // yields one empty chunk.
        int k_chunk = 4096;
        int total = (b64.Length + k_chunk - 1) / k_chunk;
        if (total < 1) total = 1;
        // Each blob gets a new generation number, so chunks from different saves differ in their
        // payload.
        m_saveGen++;
        int gen = m_saveGen;
        // The full run of chunks is queued three times in order, adding 3*total entries. Each
        // payload reads "prefix|index|total|gen|data".
        for (int rep = 0; rep < 3; rep++) {
            for (int x = 0; x < total; x++) {
                int cs = x * k_chunk;
                string cd = b64.Substring(cs, Mathf.Min(k_chunk, b64.Length - cs));
                m_sendQueue.Add(new string[] { sentinel, prefix + "|" + x + "|" + total + "|" + gen + "|" + cd, dir });
            }
        }
        // Counts everything in the queue, including items still pending from earlier calls, so the
        // progress counter covers all of them.
        m_sendTotal = m_sendQueue.Count;
    }

    private void PumpSendQueue() {
        // Sends one queued chunk per frame.
        if (m_sendQueue.Count == 0) return;
        int cap = 1;
        // cap is 1, so each call sends exactly one queued item.
        while (cap-- > 0 && m_sendQueue.Count > 0) {
            string[] item = m_sendQueue[0];
            m_sendQueue.RemoveAt(0);
            // For queued items the first argument is the sentinel and the prefix sits inside the
            // payload. SaveOverlay's direct call passes the prefix in that slot instead.
            Application.ExternalCall("recv_save_overlay", item[0], item[1], item[2]);
        }
        int left = m_sendQueue.Count;
        if (left == 0) { m_saveStatus = "[gridpaint-v198] save DONE (" + m_sendTotal + " chunks sent)"; }
        else { m_saveStatus = "[gridpaint-v198] sending... " + (m_sendTotal - left) + "/" + m_sendTotal; }
        m_saveStatusFrames = 600;
    }

    /// <summary>
    /// Appends one box object, writing a comma before every box except the first, as tracked by
    /// first.
    /// </summary>
    static void AppendBox(System.Text.StringBuilder sb, ref bool first, Vector3 c, Vector3 s, Vector3 r) {
        if (!first) sb.Append(",");
        first = false;
        // Unity (x,y,z) -> server (x,z,y), scaled to server world units.
        Vector3 cs = new Vector3(c.x * kServerScale, c.z * kServerScale, c.y * kServerScale);
        Vector3 ss = new Vector3(s.x * kServerScale, s.z * kServerScale, s.y * kServerScale);
        // Only the rotation about Y is kept; tilt about X or Z is dropped from the box.
        float yaw = r.y; // server yaw = Unity yaw about Y
        sb.Append("{\"c\":").Append(Vec3(cs))
          .Append(",\"s\":").Append(Vec3(ss))
          .Append(",\"yaw\":").Append(F(yaw)).Append("}");
    }

    /// <summary>
    /// Takes absolute scale factors so mirrored objects still give positive sizes. For example,
    /// size (2,1,1) with scale (-3,1,0.5) becomes (6,1,0.5).
    /// </summary>
    static Vector3 AbsScale(Vector3 size, Vector3 ls) {
        return new Vector3(size.x * Mathf.Abs(ls.x), size.y * Mathf.Abs(ls.y), size.z * Mathf.Abs(ls.z));
    }

    /// <summary>
    /// Turns a collider into a center, size and Euler rotation. Box, sphere, capsule and mesh
    /// colliders use local shape data moved by TransformPoint and scaled by the absolute lossy
    /// scale. Any other collider type falls back to its world bounds with no rotation.
    /// </summary>
    static bool ColliderToOBB(Collider c, out Vector3 ctr, out Vector3 sz, out Vector3 rot) {
        ctr = Vector3.zero; sz = Vector3.zero; rot = Vector3.zero;
        Transform t = c.transform;
        rot = t.eulerAngles;
        Vector3 ls = t.lossyScale;
        BoxCollider box = c as BoxCollider;
        if (box != null) { ctr = t.TransformPoint(box.center); sz = AbsScale(box.size, ls); return true; }
        SphereCollider sph = c as SphereCollider;
        // A sphere becomes a cube whose side is its diameter.
        if (sph != null) { ctr = t.TransformPoint(sph.center); float d = sph.radius * 2f; sz = AbsScale(new Vector3(d,d,d), ls); return true; }
        CapsuleCollider cap = c as CapsuleCollider;
        if (cap != null) { ctr = t.TransformPoint(cap.center); float d = cap.radius*2f, h = cap.height;
            // The capsule direction 0, 1 or 2 picks the X, Y or Z axis for the height. For
            // example, radius 0.5, height 3 and direction 1 give (1,3,1).
            Vector3 b = (cap.direction == 0) ? new Vector3(h,d,d) : (cap.direction == 1) ? new Vector3(d,h,d) : new Vector3(d,d,h);
            sz = AbsScale(b, ls); return true; }
        MeshCollider mc = c as MeshCollider;
        // Mesh colliders use the local bounds of their mesh.
        if (mc != null && mc.sharedMesh != null) { Bounds mb = mc.sharedMesh.bounds; ctr = t.TransformPoint(mb.center); sz = AbsScale(mb.size, ls); return true; }
        ctr = c.bounds.center; sz = c.bounds.size; rot = Vector3.zero; return true;
    }

    /// <summary>
    /// Measures the first MeshFilter with a mesh among this transform and its active children, in
    /// the order returned by GetComponentsInChildren. If there is none, it uses CombinedBounds with
    /// no rotation, and it returns false only when that also fails.
    /// </summary>
    static bool PropToOBB(Transform t, out Vector3 ctr, out Vector3 sz, out Vector3 rot) {
        ctr = Vector3.zero; sz = Vector3.zero; rot = Vector3.zero;
        Component[] mfs = t.GetComponentsInChildren(typeof(MeshFilter));
        for (int i = 0; i < mfs.Length; i++) {
            MeshFilter mf = mfs[i] as MeshFilter;
            if (mf == null || mf.sharedMesh == null) continue;
            Transform ct = mf.transform;
            Bounds b = mf.sharedMesh.bounds;
            ctr = ct.TransformPoint(b.center);
            sz = AbsScale(b.size, ct.lossyScale);
            rot = ct.eulerAngles;
            return true;
        }
        Bounds cb;
        if (CombinedBounds(t, out cb)) { ctr = cb.center; sz = cb.size; rot = Vector3.zero; return true; }
        return false;
    }

    /// <summary>
    /// Encodes the overlay JSON and sends it. Base64 longer than 20000 characters goes through the
    /// chunk queue under the overlay sentinel; shorter payloads go out in a single call.
    /// </summary>
    private void SaveOverlay(string prefix, string json) {
        string b64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));
        // With no bundle path set, an empty directory string is sent.
        string dir = (m_bundlePath != null) ? m_bundlePath.Replace("\\", "/").TrimEnd('/') : "";
        // Large blobs ride the 4 KB chunk queue; small ones are sent in a single call.
        if (b64.Length > 20000) QueueChunked("__OVLTXT__", prefix, b64, dir);
        else Application.ExternalCall("recv_save_overlay", prefix, b64, dir);
        // The dong is registered right away, even when its chunks are still waiting in the queue.
        MapOverlay.RegisterOverlayDong(prefix);
        Debug.LogWarning("[MapEditor] saved overlay for " + prefix + " (" + json.Length + " bytes)" + (dir.Length > 0 ? " + txt -> " + dir : ""));
    }

    /// <summary>
    /// Finds the dong by its prefix name with GameObject.Find, which only finds active objects, and
    /// returns the first Terrain in that dong's hierarchy, or null.
    /// </summary>
    private Terrain FindTerrain(int x, int y) {
        GameObject dg = GameObject.Find(DongLoader.GetPrefix(x, y));
        if (dg == null) return null;
        Component[] ta = dg.GetComponentsInChildren(typeof(Terrain));
        for (int i = 0; i < ta.Length; i++) { Terrain t = ta[i] as Terrain; if (t != null) return t; }
        return null;
    }

    /// <summary>
    /// Ops are written in a fixed order: deletes, then transform edits, then adds. Each optional
    /// section after the ops array writes its own leading comma and is left out when it has no
    /// data.
    /// </summary>
    private string BuildJson(Transform dongRoot, string prefix, Terrain terrain) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("{\"dong\":\"").Append(prefix).Append("\",\"version\":1,\"ops\":[");
        bool first = true;
        for (int i = 0; i < m_deletedIds.Count; i++) {
            AppendComma(sb, ref first);
            sb.Append("{\"op\":\"delete\",\"id\":\"").Append(m_deletedIds[i]).Append("\"}");
        }
        for (int i = 0; i < m_edited.Count; i++) {
            Transform t = m_edited[i];
            if (t == null) continue;
            // Edited transforms with no id path under the dong root are left out.
            string id = MapOverlay.GetIdPath(t, dongRoot);
            if (id == null) continue;
            AppendComma(sb, ref first);
            sb.Append("{\"op\":\"trs\",\"id\":\"").Append(id).Append("\",");
            AppendTrs(sb, t);
            sb.Append("}");
        }
        for (int i = 0; i < m_added.Count; i++) {
            AddedProp ap = m_added[i];
            if (ap.t == null) continue;
            AppendComma(sb, ref first);
            sb.Append("{\"op\":\"add\",\"id\":\"").Append(ap.t.name).Append("\",");
            // The asset name is preferred. If it is null, srcId is written, and a null srcId
            // appends nothing, giving an empty string value.
            if (ap.asset != null) sb.Append("\"asset\":\"").Append(ap.asset).Append("\",");
            else sb.Append("\"srcId\":\"").Append(ap.srcId).Append("\",");
            AppendTrs(sb, ap.t);
            sb.Append("}");
        }
        sb.Append("]");
        AppendTerrain(sb, terrain);
        AppendSplat(sb, terrain);
        AppendGrass(sb, terrain);
        AppendLmFlat(sb, terrain);
        AppendLayerSwap(sb, terrain);
        AppendNoShadow(sb);
        AppendNoCollision(sb);
        AppendHidden(sb);
        AppendEnv(sb);
        AppendGroups(sb);
        sb.Append("}");
        return sb.ToString();
    }

    /// <summary>
    /// Builds into a separate builder so the "groups" key is left out entirely when every group
    /// drops below two ids after PropId mapping.
    /// </summary>
    private void AppendGroups(System.Text.StringBuilder sb) {
        if (m_groups.Count == 0) return;
        System.Text.StringBuilder g = new System.Text.StringBuilder();
        bool first = true;
        for (int i = 0; i < m_groups.Count; i++) {
            List<Transform> grp = m_groups[i];
            List<string> ids = new List<string>();
            for (int k = 0; k < grp.Count; k++) {
                string id = PropId(grp[k]);
                if (id != null) ids.Add(id);
            }
            if (ids.Count < 2) continue;
            if (!first) g.Append(",");
            first = false;
            g.Append("[");
            for (int k = 0; k < ids.Count; k++) { if (k > 0) g.Append(","); g.Append("\"").Append(ids[k]).Append("\""); }
            g.Append("]");
        }
        if (g.Length > 0) { sb.Append(",\"groups\":["); sb.Append(g); sb.Append("]"); }
    }

    /// <summary>
    /// Only the dictionary keys are written; the dictionary works as a set, and the output follows
    /// its enumeration order.
    /// </summary>
    private void AppendNoShadow(System.Text.StringBuilder sb) {
        if (m_noShadowIds.Count == 0) return;
        sb.Append(",\"noshadow\":[");
        bool first = true;
        foreach (KeyValuePair<string, bool> kv in m_noShadowIds) {
            if (!first) sb.Append(",");
            first = false;
            sb.Append("\"").Append(kv.Key).Append("\"");
        }
        sb.Append("]");
    }

    private void AppendNoCollision(System.Text.StringBuilder sb) {
        if (m_noCollisionIds.Count == 0) return;
        sb.Append(",\"nocollision\":[");
        bool first = true;
        foreach (KeyValuePair<string, bool> kv in m_noCollisionIds) {
            if (!first) sb.Append(",");
            first = false;
            sb.Append("\"").Append(kv.Key).Append("\"");
        }
        sb.Append("]");
    }

    /// <summary>
    /// Fog, sky, light and depth are always written once m_envSet is on. Bloom, ambient and grade
    /// depend on their own flags, while fx and weather are written only for a non-zero type.
    /// </summary>
    private void AppendEnv(System.Text.StringBuilder sb) {
        if (!m_envSet) return;
        sb.Append(",\"env\":{\"fog\":[").Append(F(m_envFog.r)).Append(",").Append(F(m_envFog.g)).Append(",").Append(F(m_envFog.b)).Append("]");
        sb.Append(",\"sky\":[").Append(F(m_envSky.r)).Append(",").Append(F(m_envSky.g)).Append(",").Append(F(m_envSky.b)).Append("]");
        sb.Append(",\"light\":[").Append(F(m_envLight.r)).Append(",").Append(F(m_envLight.g)).Append(",").Append(F(m_envLight.b)).Append("]");
        sb.Append(",\"depth\":").Append(F(m_envFogDepth));
        if (m_envBloomSet) {
            sb.Append(",\"bloom\":").Append(F(m_envBloom));
            sb.Append(",\"bloomcol\":[").Append(F(m_envBloomColor.r)).Append(",").Append(F(m_envBloomColor.g)).Append(",").Append(F(m_envBloomColor.b)).Append("]");
        }
        if (m_envAmbLightSet) sb.Append(",\"ambient\":[").Append(F(m_envAmbLight.r)).Append(",").Append(F(m_envAmbLight.g)).Append(",").Append(F(m_envAmbLight.b)).Append("]");
        if (m_envGradeSet) {
            sb.Append(",\"grade\":{\"sat\":").Append(F(m_envGSat)).Append(",\"con\":").Append(F(m_envGCon)).Append(",\"bri\":").Append(F(m_envGBri));
            sb.Append(",\"tintamt\":").Append(F(m_envGTintAmt)).Append(",\"vig\":").Append(F(m_envGVig)).Append(",\"vigsoft\":").Append(F(m_envGVigSoft));
            sb.Append(",\"tint\":[").Append(F(m_envGTint.r)).Append(",").Append(F(m_envGTint.g)).Append(",").Append(F(m_envGTint.b)).Append("]}");
        }
        if (m_envFxType != 0) {
            sb.Append(",\"fx\":{\"type\":").Append(m_envFxType);
            sb.Append(",\"p\":[").Append(F(m_envFxP[0])).Append(",").Append(F(m_envFxP[1])).Append(",").Append(F(m_envFxP[2])).Append(",").Append(F(m_envFxP[3])).Append("]");
            sb.Append(",\"col\":[").Append(F(m_envFxCol.r)).Append(",").Append(F(m_envFxCol.g)).Append(",").Append(F(m_envFxCol.b)).Append("]}");
        }
        if (m_envWeather != 0) {
            sb.Append(",\"weather\":{\"type\":").Append(m_envWeather).Append(",\"speed\":").Append(F(m_envWSpeed))
              .Append(",\"amount\":").Append(F(m_envWAmount)).Append(",\"size\":").Append(F(m_envWSize))
              .Append(",\"sizernd\":").Append(F(m_envWSizeRand)).Append(",\"tex\":").Append(m_envWTex);
            // Backslashes become slashes and double quotes are removed, so the texture name cannot
            // end the JSON string early.
            if (!string.IsNullOrEmpty(m_envWTexName))
                sb.Append(",\"texname\":\"").Append(m_envWTexName.Replace("\\", "/").Replace("\"", "")).Append("\"");
            sb.Append("}");
        }
        sb.Append("}");
    }

    private void AppendHidden(System.Text.StringBuilder sb) {
        if (m_hiddenIds.Count == 0) return;
        sb.Append(",\"hidden\":[");
        bool first = true;
        foreach (KeyValuePair<string, bool> kv in m_hiddenIds) {
            if (!first) sb.Append(",");
            first = false;
            sb.Append("\"").Append(kv.Key).Append("\"");
        }
        sb.Append("]");
    }

    /// <summary>
    /// Same header with an empty ops array, followed only by the terrain sections. Flags,
    /// environment and groups are not written for non-target dongs.
    /// </summary>
    private string BuildTerrainOnlyJson(string prefix, Terrain terrain) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("{\"dong\":\"").Append(prefix).Append("\",\"version\":1,\"ops\":[]");
        AppendTerrain(sb, terrain);
        AppendSplat(sb, terrain);
        AppendGrass(sb, terrain);
        AppendLmFlat(sb, terrain);
        AppendLayerSwap(sb, terrain);
        sb.Append("}");
        return sb.ToString();
    }

    private void AppendTerrain(System.Text.StringBuilder sb, Terrain terrain) {
        // Heights are written only for terrains marked as edited.
        if (terrain == null || !m_editedTerrains.ContainsKey(terrain)) return;
        TerrainData td = terrain.terrainData;
        int w = td.heightmapWidth, h = td.heightmapHeight;
        float[,] heights = td.GetHeights(0, 0, w, h);
        byte[] raw = new byte[w * h * 2];
        int i = 0;
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++) {
                // Each height becomes a 16-bit value stored low byte first, in row order (y, then
                // x). For example, 0.5 × 65535 = 32767.5 rounds to 32768, which is stored as bytes
                // 0x00, 0x80.
                int v = Mathf.Clamp(Mathf.RoundToInt(heights[y, x] * 65535f), 0, 65535);
                raw[i++] = (byte)(v & 0xff);
                raw[i++] = (byte)((v >> 8) & 0xff);
            }
        sb.Append(",\"terrain\":{\"w\":").Append(w).Append(",\"h\":").Append(h)
          .Append(",\"data\":\"").Append(System.Convert.ToBase64String(raw)).Append("\"}");
    }

    private void AppendSplat(System.Text.StringBuilder sb, Terrain terrain) {
        // Splat weights are written only for painted terrains, and not at all when the terrain has
        // no layers.
        if (terrain == null || !m_paintedTerrains.ContainsKey(terrain)) return;
        TerrainData td = terrain.terrainData;
        int w = td.alphamapWidth, h = td.alphamapHeight, layers = td.alphamapLayers;
        if (layers <= 0) return;
        float[,,] maps = td.GetAlphamaps(0, 0, w, h);
        byte[] raw = new byte[w * h * layers];
        int i = 0;
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                for (int l = 0; l < layers; l++)
                    raw[i++] = (byte)Mathf.Clamp(Mathf.RoundToInt(maps[y, x, l] * 255f), 0, 255);
        sb.Append(",\"splat\":{\"w\":").Append(w).Append(",\"h\":").Append(h).Append(",\"layers\":").Append(layers)
          .Append(",\"data\":\"").Append(System.Convert.ToBase64String(raw)).Append("\"}");
    }
}
