using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// In-game map editor: NPC type swapping, prop catalog and palette placement,
/// scene drop raycasts, diagnostics and the editor toolbar.
/// </summary>
public partial class MapEditorMode : CnBehaviour
{
    /// <summary>Despawn and re-create one placed NPC with a new type. Its
    /// position, facing, visibility, scale and json entry are carried over,
    /// and the re-created NPC is selected.</summary>
    private void RespawnNpcAs(int idx, int newType)
    {
        Transform spawned = m_npcSpawned[idx];
        if (spawned == null)
        {
            return;
        }

        int id = m_npcSpawnedIds[idx];
        Vector3 pos = spawned.position;
        // saved NPC angle is the rotation around y minus 180
        int angle = (int)spawned.eulerAngles.y - 180;
        bool shown = NpcShown(spawned);

        GameObject oldBox;
        if (m_npcBox.TryGetValue(spawned, out oldBox) && oldBox != null)
        {
            Object.Destroy(oldBox);
        }
        // Every per-NPC table is keyed by the old Transform, so its entries are dropped before the
        // despawn; entries left behind would stay keyed by a destroyed object.
        m_npcVisState.Remove(spawned);
        m_npcLoadedAt.Remove(spawned);
        m_npcBox.Remove(spawned);
        m_npcLoadQueued.Remove(spawned);
        m_npcShow.Remove(spawned);
        m_npcBasePos.Remove(spawned);
        m_npcBaseRotY.Remove(spawned);
        m_npcMoved.Remove(spawned);

        // The old NPC is deleted before AddNpc so the same id can be reused for the re-created
        // one.
        NpcContainer.DeleteNpc(id);

        sNPCAppearanceData appearance = new sNPCAppearanceData();
        appearance.iNPC_ID = id;
        appearance.iNPCType = newType;
        // The server frame swaps the vertical axis: iY takes world z and iZ takes world y. Each
        // value is scaled by kServerScale and truncated toward zero.
        appearance.iX = (int)(pos.x * kServerScale);
        appearance.iY = (int)(pos.z * kServerScale);
        appearance.iZ = (int)(pos.y * kServerScale);
        appearance.iAngle = angle;
        // carry the visual size too: without this the rebuild resets to the
        // scale-1.0 default and a resized NPC jumps back to full size the
        // moment its type is swapped
        float keepScale = spawned.localScale.x;
        appearance.iHP = 1000;

        NpcContainer.AddNpc(appearance);

        Transform fresh = NpcContainer.SearchNpc(id);
        // The NPC is looked up again by id because AddNpc gives back no Transform.
        if (fresh == null)
        {
            // no NPC came back: the type has no table entry
            m_npcSpawned.RemoveAt(idx);
            m_npcSpawnedIds.RemoveAt(idx);
            m_npcSpawnedTypes.RemoveAt(idx);
            m_saveStatus = "[npc] type " + newType + " invalid (no table entry) — "
                + "NPC #" + id + " removed from list";
            m_saveStatusFrames = 500;
            ClearSelection();
            return;
        }

        // The slot is reused in place, so idx keeps pointing at this NPC in all the parallel
        // lists.
        m_npcSpawned[idx] = fresh;
        m_npcSpawnedTypes[idx] = newType;
        // Scales within 0.01 of 1.0 (0.99 to 1.01) are left at the rebuild default.
        if (Mathf.Abs(keepScale - 1.0f) > 0.01f)
        {
            fresh.localScale = new Vector3(keepScale, keepScale, keepScale);
        }

        NpcMoveController moveCtrl = fresh.GetComponent(typeof(NpcMoveController))
            as NpcMoveController;
        if (moveCtrl != null)
        {
            // take it off the deferred load list
            NpcContainer.ms_npcContainer.LoadNpcList.Remove(moveCtrl);
        }
        // The fresh NPC is recorded as not queued, so the editor's own loader does not queue it a
        // second time.
        m_npcLoadQueued[fresh] = false;

        CreateNpcBox(fresh);
        m_npcShow[fresh] = shown;
        ApplyNpcBoxColor(fresh);
        // snap the followers to the stamped pose shortly after the re-create
        m_npcSnapAt[fresh] = Time.realtimeSinceStartup + 0.2f;

        // keep the saved json in sync
        try
        {
            if (m_npcJson != null)
            {
                // If the id has no entry under "NPCs", this lookup can throw; the catch below
                // keeps the spawned NPC in place.
                JsonData jn = m_npcJson["NPCs"][id.ToString()];
                jn["iNPCType"] = newType;
                jn["iX"] = (int)(pos.x * kServerScale);
                jn["iY"] = (int)(pos.z * kServerScale);
                jn["iZ"] = (int)(pos.y * kServerScale);
                jn["iAngle"] = angle;
                // fScale is written only when the scale is not about 1, so an fScale already
                // stored is left as it is for a unit-scale NPC.
                if (Mathf.Abs(keepScale - 1.0f) > 0.01f)
                {
                    jn["fScale"] = (double)keepScale;
                }
            }
        }
        catch (Exception)
        {
            // editor convenience only; never abort the in-session re-create
        }

        // Selection bounds are recomputed after selecting, because the fresh Transform may have a
        // different renderer size.
        SelectSingle(fresh);
        RecomputeSelectionBounds();
        m_npcTypeFor = null;
        m_saveStatus = "[npc] #" + id + " -> type " + newType;
        m_saveStatusFrames = 300;
    }

    private string NpcLabel(int i)
    {
        Transform t = m_npcSpawned[i];
        if (t == null)
        {
            return "(gone)";
        }
        NpcMoveController c = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
        // The NPC's string-table name is used when present; otherwise the label falls back to its
        // numeric type.
        string nm = (c != null && c.pStringTable != null && !string.IsNullOrEmpty(c.pStringTable.m_strName))
            ? c.pStringTable.m_strName : ("type " + m_npcSpawnedTypes[i]);
        return "#" + m_npcSpawnedIds[i] + "  " + nm;
    }


    private void PumpCatalog()
    {
        // This is polled every frame until the request is done; it does nothing while nothing is
        // pending.
        if (m_catalogWww == null || !m_catalogWww.isDone)
        {
            return;
        }
        WWW w = m_catalogWww;
        // The request is cleared before parsing, so a finished download is handled exactly once
        // even if the parse throws.
        m_catalogWww = null;
        // marked loaded even on failure, so nothing waits on a missing catalog
        m_catalogLoaded = true;
        if (w.error != null || w.data == null || w.data.Length == 0)
        {
            m_saveStatus = "[gridpaint-v198] catalog FAILED (" + (w.error != null ? w.error : "empty")
                + ") url=" + AssetLoader.BaseUrl + "props_catalog.json";
            m_saveStatusFrames = 800;
            return;
        }
        try
        {
            JsonData root = JsonMapper.ToObject(w.data);
            if (root != null && root.IsArray)
            {
                // Entries are appended to m_catalog, not swapped in, so a second pump would add
                // duplicates.
                for (int i = 0; i < root.Count; i++)
                {
                    JsonData e = root[i];
                    CatalogProp p = new CatalogProp();
                    p.name = (string)e["name"];
                    p.area = (string)e["area"];
                    p.label = (string)e["label"];
                    // Entries without a name are skipped, since the name is the asset key used for
                    // loading and previews.
                    if (p.name != null)
                    {
                        m_catalog.Add(p);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            m_saveStatus = "[catalog parse err] " + ex.Message;
            m_saveStatusFrames = 800;
            return;
        }
        // The count covers everything in m_catalog, including entries added before this pump.
        m_saveStatus = "[gridpaint-v198] catalog: " + m_catalog.Count + " props";
        m_saveStatusFrames = 240;
    }

    // Build one catalog preview per call: load the asset, instantiate it
    // off-screen, render a thumbnail and cache it.
    private void ProcessCatPreviewQueue()
    {
        // Only one asset is loaded and rendered per call, which spreads the cost of the thumbnails
        // over many frames.
        if (m_catPreviewQueue.Count == 0)
        {
            return;
        }
        string nm = m_catPreviewQueue[0];
        m_catPreviewQueue.RemoveAt(0);
        // A cache key with a null value means the asset was already tried and failed, so it is not
        // retried.
        if (nm == null || m_catPreviewCache.ContainsKey(nm))
        {
            return;
        }
        UnityEngine.Object src = AssetLoader.Load(nm, typeof(GameObject), true, false, true);
        if (src == null)
        {
            m_catPreviewCache[nm] = null;   // failed: avoid re-trying every frame
            return;
        }
        GameObject go = Object.Instantiate(src) as GameObject;
        if (go == null)
        {
            m_catPreviewCache[nm] = null;
            return;
        }
        // The instance is moved far below the scene so it does not show in the main view while the
        // thumbnail is rendered.
        go.transform.position = new Vector3(0f, -100000f, 0f);   // off-screen
        // pieces without a real mesh (e.g. effect wrappers) would only give a
        // blank thumbnail: effect content is badged, anything else is hidden
        if (!HasRenderableMesh(go.transform))
        {
            if (HasEffectComponent(go.transform))
            {
                m_catFx[nm] = true;          // particle/effect piece -> badged
            }
            else
            {
                m_catHidden[nm] = true;      // genuinely nothing -> hide from catalog
            }
            m_catPreviewCache[nm] = null;
            Object.Destroy(go);
            return;
        }
        Texture2D tex = RenderPreview(go.transform);
        // Every path ends in a cache entry and a Destroy, so no preview instance outlives this
        // call.
        m_catPreviewCache[nm] = tex;     // real render (may be null on a render error)
        Object.Destroy(go);
    }

    /// <summary>True if the subtree has at least one MeshFilter with a real mesh
    /// (the renderable content).</summary>
    private static bool HasRenderableMesh(Transform t)
    {
        if (t == null)
        {
            return false;
        }
        // Inactive children are included, so a mesh under a disabled child still counts.
        Component[] mfs = t.GetComponentsInChildren(typeof(MeshFilter), true);
        for (int i = 0; i < mfs.Length; i++)
        {
            MeshFilter mf = mfs[i] as MeshFilter;
            if (mf != null && mf.sharedMesh != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>True if the subtree has a component whose class name contains
    /// "Effect", "Particle" or "EPElement", so the piece has content even
    /// without a mesh.</summary>
    private static bool HasEffectComponent(Transform t)
    {
        if (t == null)
        {
            return false;
        }
        // The name match is case-sensitive and matches substrings, so any type name containing one
        // of these words qualifies.
        Component[] all = t.GetComponentsInChildren(typeof(Component), true);
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] == null)
            {
                continue;
            }
            string tn = all[i].GetType().Name;
            if (tn.IndexOf("Effect") >= 0 || tn.IndexOf("Particle") >= 0
                || tn.IndexOf("EPElement") >= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Spawn the chosen catalog prop where the mouse ray hits the scene
    /// and add it to the overlay.</summary>
    private void PlaceCatalogProp(string assetName, Vector3 screenMouse)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }
        Transform dong = CurrentDongRoot();
        Ray ray = m_cam.ScreenPointToRay(screenMouse);
        Vector3 drop = Vector3.zero;
        // anything solid (meshes, incl. props/ruins - not just the terrain
        // layer), with a point along the ray as the fallback off the map
        Vector3 scenePt;
        bool hitScene = RaycastSceneForDrop(ray, out scenePt);
        RaycastHit hit;
        // The physics ray reaches only 100000 units; colliders beyond that are ignored.
        bool didHit = Physics.Raycast(ray, out hit, 100000f);
        if (hitScene && didHit)
        {
            // nearest wins
            drop = ((scenePt - ray.origin).sqrMagnitude <= (hit.point - ray.origin).sqrMagnitude)
                ? scenePt : hit.point;
        }
        else if (hitScene)
        {
            drop = scenePt;
        }
        else if (didHit)
        {
            drop = hit.point;
        }
        else
        {
            // When nothing is hit, the prop is dropped kServerScale units along the ray from the
            // camera.
            drop = ray.origin + ray.direction * kServerScale;
        }

        GameObject cloneGo = MapOverlay.SpawnCatalogAsset(assetName, drop, Quaternion.identity);
        if (cloneGo == null)
        {
            m_saveStatus = "[place] not found: " + assetName;
            m_saveStatusFrames = 400;
            return;
        }
        // The counter is read and then advanced, so each "add:" name is unique within the session.
        string id = "add:" + m_addCounter;
        m_addCounter++;
        cloneGo.name = id;
        if (dong != null)
        {
            // The prop is parented before it is positioned, so the world position set below is
            // kept under the map root.
            cloneGo.transform.parent = dong;
        }

        // rest the prop's bottom on the drop point: a catalog asset's pivot is
        // not always at its bottom
        cloneGo.transform.position = drop;
        Bounds pb;
        // Seating is done only for props with a real mesh; effect-only props stay at their pivot.
        if (HasRenderableMesh(cloneGo.transform) && CombinedBounds(cloneGo.transform, out pb))
        {
            // For example, with drop.y = 5 and a bounds bottom of 3.5, the prop is raised by 1.5
            // so its bottom sits at 5.
            cloneGo.transform.position += new Vector3(0f, drop.y - pb.min.y, 0f);
        }

        AddedProp entry = new AddedProp();
        entry.t = cloneGo.transform;
        entry.asset = assetName;
        m_added.Add(entry);

        // The undo step lists the new Transform and its AddedProp, so undoing the placement can
        // take both away again.
        UndoStep placeStep = new UndoStep();
        placeStep.act = new Transform[] { cloneGo.transform };
        placeStep.active = false;
        placeStep.addProps = new AddedProp[] { entry };
        placeStep.addAdd = false;
        PushUndo(placeStep);

        // The pose is locked after parenting and seating, so the final position is the one kept.
        LockPoseNow(cloneGo.transform);
        SelectSingle(cloneGo.transform);
        RecomputeSelectionBounds();
    }


    /// <summary>Hierarchy level of a map prop for the palette: the transform
    /// whose parent is the map root, or whose grandparent is the map root.
    /// Returns the input unchanged when there is no map root or it is the
    /// root itself.</summary>
    private Transform PropWrapper(Transform t)
    {
        Transform root = CurrentDongRoot();
        // With no map root, or when t is the root itself, t comes back unchanged and callers must
        // check it against the root.
        if (root == null || t == null || t == root)
        {
            return t;
        }
        Transform w = t;
        // The walk climbs one level at a time and stops at the first node that sits one or two
        // levels below the root.
        while (w != null && w != root)
        {
            Transform par = w.parent;
            if (par == null || par == root)
            {
                return w;          // top piece whose parent is the map root
            }
            if (par.parent == root)
            {
                return w;          // second-level wrapper
            }
            w = par;
        }
        return w;
    }

    /// <summary>Same model = same set of MESH ids (sub-mesh material variants
    /// share one mesh and map to the same signature).</summary>
    private static string MeshSignature(Transform wrapper)
    {
        Component[] mfs = wrapper.GetComponentsInChildren(typeof(MeshFilter), true);
        List<int> ids = new List<int>();
        for (int i = 0; i < mfs.Length; i++)
        {
            MeshFilter mf = mfs[i] as MeshFilter;
            if (mf != null && mf.sharedMesh != null)
            {
                // The instance ids are valid only within the running session, so a signature
                // cannot be saved and compared later.
                ids.Add(mf.sharedMesh.GetInstanceID());
            }
        }
        // Sorting makes the signature independent of child order; the same meshes in any hierarchy
        // order give the same string.
        ids.Sort();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < ids.Count; i++)
        {
            if (i > 0) { sb.Append(','); }
            sb.Append(ids[i]);
        }
        // A wrapper with no meshes gives an empty string.
        return sb.ToString();
    }

    /// <summary>Rebuild the prop palette from the current map root: one entry
    /// per distinct model (by mesh signature), skipping terrain, ground and
    /// hidden renderers.</summary>
    private void BuildPalette()
    {
        m_palette.Clear();
        m_paletteLabels.Clear();
        m_palettePieces.Clear();
        m_paletteDiag.Clear();
        m_paletteBuilt = true;
        Transform root = CurrentDongRoot();
        if (root == null)
        {
            return;
        }
        // one logical prop per level: a wrapper already seen / signature already
        // claimed is the SAME model placed again - one palette entry is enough
        Dictionary<Transform, bool> seen = new Dictionary<Transform, bool>();
        Dictionary<string, bool> usedSig = new Dictionary<string, bool>();
        // Without the includeInactive flag, renderers on inactive objects are not returned.
        Component[] all = root.GetComponentsInChildren(typeof(Renderer));
        // The palette stops at 4000 entries, however many renderers the map has.
        for (int i = 0; i < all.Length && m_palette.Count < 4000; i++)
        {
            Renderer r = all[i] as Renderer;
            if (r == null || !r.enabled)
            {
                continue;
            }
            // terrain/ground and editor-hidden junk stay out of the prop palette
            string rgl = r.gameObject.name.ToLower();
            if (rgl.Contains("terrain") || rgl.Contains("ground"))
            {
                continue;
            }
            if (ShouldHide(r))
            {
                continue;
            }
            Transform wrapper = PropWrapper(r.transform);
            // Several renderers under one wrapper map to the same wrapper; only the first one
            // builds an entry.
            if (wrapper == null || wrapper == root || seen.ContainsKey(wrapper))
            {
                continue;
            }
            seen[wrapper] = true;
            string sig = MeshSignature(wrapper);
            // An empty signature means the wrapper has no mesh, so there would be nothing to clone
            // for it.
            if (sig.Length == 0 || usedSig.ContainsKey(sig))
            {
                continue;
            }
            usedSig[sig] = true;
            // The part count includes inactive MeshFilters, like the signature does.
            int partCount = wrapper.GetComponentsInChildren(typeof(MeshFilter), true).Length;
            string label;
            // submesh pieces are named by their piece type; other wrappers
            // keep their own names
            string pieceName = PropPieceName(wrapper);
            if (pieceName != null && IsSubmeshPiece(pieceName))
            {
                label = PropTypeName(PieceBase(pieceName));
            }
            else
            {
                // A wrapper named "Combined mesh" or with an empty name says nothing useful, so a
                // better name is looked up.
                label = (wrapper.name != null && wrapper.name.Length > 0
                    && wrapper.name != "Combined mesh") ? wrapper.name : BestPropName(wrapper);
            }
            if (partCount > 1)
            {
                label = label + " (" + partCount + ")";
            }
            // Each palette entry holds a one-element group; PlacePaletteGroup sends single-element
            // groups down the plain clone path.
            List<Transform> grp = new List<Transform>();
            grp.Add(wrapper);
            m_palette.Add(wrapper);
            m_palettePieces.Add(grp);
            m_paletteLabels.Add(label);
            m_paletteDiag.Add("wrap='" + wrapper.name + "' parts=" + partCount
                + " sig=" + (sig.Length > 20 ? sig.Substring(0, 20) : sig));
        }
    }

    /// <summary>Place a COMPLETE copy of the live source renderer: clone the
    /// whole renderer GameObject (one clone carries all of its materials and
    /// children), then sit the clone at the drop point.</summary>
    private void PlacePaletteAt(Transform src, Vector3 screenMouse)
    {
        Transform dong = CurrentDongRoot();
        // A source without an id path under the map root is not placed at all.
        string srcId = MapOverlay.GetIdPath(src, dong);
        if (srcId == null)
        {
            return;
        }
        // drop target: what the mouse ray hits
        Ray ray = m_cam.ScreenPointToRay(screenMouse);
        Vector3 drop = Vector3.zero;
        // scene mesh and physics hit, nearest wins; otherwise a point along the ray
        Vector3 scenePt;
        bool hitScene = RaycastSceneForDrop(ray, out scenePt);
        RaycastHit hit;
        bool didHit = Physics.Raycast(ray, out hit, 100000f);
        if (hitScene && didHit)
        {
            drop = ((scenePt - ray.origin).sqrMagnitude <= (hit.point - ray.origin).sqrMagnitude)
                ? scenePt : hit.point;
        }
        else if (hitScene)
        {
            drop = scenePt;
        }
        else if (didHit)
        {
            drop = hit.point;
        }
        else
        {
            drop = ray.origin + ray.direction * kServerScale;
        }

        GameObject cloneGo = Object.Instantiate(src.gameObject) as GameObject;
        string id = "add:" + m_addCounter;
        m_addCounter++;
        cloneGo.name = id;
        if (dong != null)
        {
            cloneGo.transform.parent = dong;
        }
        // apply the pose explicitly; lossyScale bakes in the source's
        // ancestor scale
        cloneGo.transform.position = drop;
        cloneGo.transform.rotation = src.rotation;
        // Setting localScale to lossyScale matches the source's world size only while the map root
        // above the clone has unit scale.
        cloneGo.transform.localScale = src.lossyScale;
        // rest the clone's bottom on the drop point
        Bounds pb;
        // The bounds are taken after the pose is set, so the seat offset uses the final rotation
        // and scale.
        if (CombinedBounds(cloneGo.transform, out pb))
        {
            cloneGo.transform.position += new Vector3(0f, drop.y - pb.min.y, 0f);
        }

        // one entry = one independent clone (all its materials come along)
        AddedProp entry = new AddedProp();
        entry.t = cloneGo.transform;
        entry.srcId = srcId;
        m_added.Add(entry);

        // placement is undoable like any other edit
        UndoStep placeStep = new UndoStep();
        placeStep.act = new Transform[] { cloneGo.transform };
        placeStep.active = false;
        placeStep.addProps = new AddedProp[] { entry };
        placeStep.addAdd = false;
        PushUndo(placeStep);

        LockPoseNow(cloneGo.transform);
        SelectSingle(cloneGo.transform);
        RecomputeSelectionBounds();
    }

    /// <summary>Drop a whole clicked model made of several parts: one snap
    /// OFFSET computed from the group's combined bounds so the group keeps its
    /// relative layout, then each part is instantiated with its pose carried
    /// over - every part becomes its own map entry, all in one undo step.</summary>
    private void PlacePaletteGroup(List<Transform> pieces, Vector3 screenMouse)
    {
        if (pieces == null || pieces.Count == 0)
        {
            return;
        }
        // A single piece goes through the per-clone seat; larger groups share one offset so their
        // relative layout is kept.
        if (pieces.Count == 1)
        {
            // single-prop model: the plain clone path
            PlacePaletteAt(pieces[0], screenMouse);
            return;
        }
        Transform dong = CurrentDongRoot();
        // combined bounds of the whole group
        Bounds gb = new Bounds();
        bool haveGroup = false;
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] == null)
            {
                continue;
            }
            Bounds b;
            if (CombinedBounds(pieces[i], out b))
            {
                if (!haveGroup)
                {
                    gb = b;
                    haveGroup = true;
                }
                else
                {
                    gb.Encapsulate(b);
                }
            }
        }
        // If no piece has bounds, there is no bottom to seat on, so nothing is placed.
        if (!haveGroup)
        {
            return;
        }
        // drop target + bottom seat with ONE offset for the whole group
        Ray ray = m_cam.ScreenPointToRay(screenMouse);
        Vector3 scenePt;
        bool hitScene = RaycastSceneForDrop(ray, out scenePt);
        RaycastHit hit;
        bool didHit = Physics.Raycast(ray, out hit, 100000f);
        Vector3 drop;
        if (hitScene && didHit)
        {
            drop = ((scenePt - ray.origin).sqrMagnitude <= (hit.point - ray.origin).sqrMagnitude)
                ? scenePt : hit.point;
        }
        else if (hitScene)
        {
            drop = scenePt;
        }
        else if (didHit)
        {
            drop = hit.point;
        }
        else
        {
            drop = ray.origin + ray.direction * kServerScale;
        }
        // The offset moves the bottom-centre of the group to the drop point. For example, with the
        // group centre at (10, 2, 4), a bottom of 2 and a drop at (30, 7, 4), the offset is (20,
        // 5, 0).
        Vector3 offset = drop - new Vector3(gb.center.x, gb.min.y, gb.center.z);

        List<Transform> placed = new List<Transform>();
        List<AddedProp> entries = new List<AddedProp>();
        for (int i = 0; i < pieces.Count; i++)
        {
            Transform src = pieces[i];
            if (src == null)
            {
                continue;
            }
            string srcId = MapOverlay.GetIdPath(src, dong);
            if (srcId == null)
            {
                // Pieces outside the map root are skipped, so fewer clones than pieces can be
                // placed.
                continue;
            }
            // re-parent under the map root exactly like a single clone
            GameObject cloneGo = Object.Instantiate(src.gameObject) as GameObject;
            string id = "add:" + m_addCounter;
            m_addCounter++;
            cloneGo.name = id;
            if (dong != null)
            {
                cloneGo.transform.parent = dong;
            }
            // There is no per-piece seating here; every piece gets the same offset, which keeps
            // the group's layout.
            cloneGo.transform.position = src.position + offset;
            cloneGo.transform.rotation = src.rotation;
            cloneGo.transform.localScale = src.lossyScale;
            AddedProp entry = new AddedProp();
            entry.t = cloneGo.transform;
            entry.srcId = srcId;
            m_added.Add(entry);
            entries.Add(entry);
            placed.Add(cloneGo.transform);
        }
        // If no piece was placed, no empty undo step is pushed.
        if (placed.Count == 0)
        {
            return;
        }
        // One undo step holds every clone, so a single undo removes the whole group.
        UndoStep placeStep = new UndoStep();
        placeStep.act = placed.ToArray();
        placeStep.active = false;
        placeStep.addProps = entries.ToArray();
        placeStep.addAdd = false;
        PushUndo(placeStep);
        for (int i = 0; i < placed.Count; i++)
        {
            LockPoseNow(placed[i]);
        }
        // group selection: all parts move as one and show combined bounds
        m_selection.Clear();
        for (int i = 0; i < placed.Count; i++)
        {
            m_selection.Add(placed[i]);
        }
        // The last clone placed becomes the primary selection.
        m_selected = placed[placed.Count - 1];
        RecomputeSelectionBounds();
    }

    /// <summary>Nearest hit on any visible scene mesh along the drop ray
    /// (renderer bounds as the cheap broad phase, then a mesh raycast).</summary>
    private bool RaycastSceneForDrop(Ray ray, out Vector3 point)
    {
        point = Vector3.zero;
        float best = float.PositiveInfinity;
        bool found = false;
        // This scans every renderer in the scene on each call, so its cost grows with the scene.
        Component[] renderers = (Component[])Object.FindObjectsOfType(typeof(Renderer));
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i] as Renderer;
            if (r == null || !r.enabled)
            {
                continue;
            }
            // the editor's own cameras/overlays and hidden junk are not scene
            string gn = r.gameObject.name.ToLower();
            // "__npcbox" is matched exactly, while "editorcamera" matches as a substring.
            if (gn.Contains("editorcamera") || gn == "__npcbox")
            {
                continue;
            }
            if (ShouldHide(r))
            {
                continue;
            }
            float bt;
            // The bounds test is a cheap reject; only renderers whose box the ray crosses pay for
            // a mesh raycast.
            if (r.bounds.IntersectRay(ray, out bt))
            {
                MeshFilter mf = r.GetComponent(typeof(MeshFilter)) as MeshFilter;
                Mesh mesh = mf != null ? mf.sharedMesh : null;
                if (mesh != null)
                {
                    float dist;
                    if (RaycastMesh(r.transform, mesh, ray, out dist))
                    {
                        if (dist < best)
                        {
                            best = dist;
                            found = true;
                        }
                    }
                }
            }
        }
        if (found)
        {
            // The ray from ScreenPointToRay has a unit-length direction, so best is a world
            // distance from the camera.
            point = ray.origin + ray.direction * best;
        }
        return found;
    }

    /// <summary>
    /// The heavy diagnostics search the whole scene and build strings, so they suit occasional
    /// refreshes, not every frame.
    /// </summary>
    private void RefreshHeavyDiag()
    {
        // renderer/camera counts and the map bundle state for the Diag panel
        Component[] renderers = (Component[])Object.FindObjectsOfType(typeof(Renderer));
        m_diagRend = renderers.Length;
        int enabledRend = 0;
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i] as Renderer;
            if (r != null && r.enabled)
            {
                enabledRend++;
            }
        }
        m_diagRendEnabled = enabledRend;
        Component[] cams = (Component[])Object.FindObjectsOfType(typeof(Camera));
        int enabled = 0;
        string info = "";
        for (int i = 0; i < cams.Length; i++)
        {
            Camera c = cams[i] as Camera;
            if (c == null)
            {
                continue;
            }
            if (c.enabled)
            {
                enabled++;
            }
            info += c.gameObject.name + "(d" + (int)c.depth + (c.enabled ? "+" : "-")
                + (c.targetTexture != null ? "RT" : "") + ") ";
        }
        m_diagCams = enabled;
        m_diagCamInfo = info;
        m_diagMapWWW = AssetLoader.IsWWWLoaded(DongLoader.GetPrefix(TargetX, TargetY) + ".unity3d");
    }

    /// <summary>Responsive toolbar slot: next slot top-left; wraps to a second
    /// row when it would run off the right edge. Returns the button rect and
    /// advances x/y in place.</summary>
    private Rect TbSlot(ref float x, ref float y, float w, float h, float gap)
    {
        // A slot wraps when it would come within 4 px of the right edge; the next row starts at x
        // = 8.
        if (x + w > Screen.width - 4)
        {
            x = 8f;
            y += h + gap;
        }
        Rect r = new Rect(x, y, w, h);
        x += w + gap;
        return r;
    }
    /// <summary>Top toolbar: every control in one responsive bar (wraps to
    /// further rows on narrow windows) so small screens can reach them all.</summary>
    private void DrawToolbar(string prefix, string status)
    {
        float bw = 84f;
        float bh = kTestGravity;
        float gap = 4f;
        // the buttons start to the right of the title label
        float reserve = 472f;
        // For example, at a width of 1280 px: (1280 - 472) / 88 = 9.18, so 9 buttons fit on the
        // first row.
        int per = Mathf.Max(1, (int)((Screen.width - reserve) / (bw + gap)));
        // rows needed for the 19 buttons (Explorer..Diag): the first row holds
        // what fits after the title, wrapped rows use the full width
        int worstPer = Mathf.Max(1, (int)((Screen.width - 8f) / (bw + gap)));
        // The 19 must match the number of TbSlot buttons drawn below, or the bar height will be
        // wrong.
        int rowsFor = 1 + (19 > per ? Mathf.CeilToInt((float)(19 - per) / worstPer) : 0);
        float barH = 5f + rowsFor * (bh + gap);
        // persistent toolbar strip: scene input/orbit checks the pointer against
        // this rect so clicking a control can't also orbit/select the map
        m_toolbarRect = new Rect(0f, 0f, Screen.width, barH);
        GUI.color = new Color(0.1f, 0.12f, 0.16f, 0.94f);
        GUI.Box(m_toolbarRect, "");
        GUI.color = Color.white;
        GUI.Label(new Rect(10f, 6f, 460f, bh), "MAP EDITOR   " + prefix + "   [" + status + "]");

        // The slot cursor starts at the reserve, past the title label at x 10 to 470.
        float tx = reserve;   // sequential slot cursor
        float ty = 5f;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_explorerOpen ? "Explorer [x]" : "Explorer"))
        {
            m_explorerOpen = !m_explorerOpen;
        }
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_paletteOpen ? "Palette [x]" : "Palette"))
        {
            m_paletteOpen = !m_paletteOpen;
        }
        // NPC placement mode
        GUI.color = m_npcMode ? new Color(0.5f, 1f, 0.6f, 1f) : Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_npcMode ? "NPCs [x]" : "NPCs"))
        {
            ToggleNpcMode();
        }
        GUI.color = Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_showGrid ? "Maps [x]" : "Maps"))
        {
            m_showGrid = !m_showGrid;
        }
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_showConfig ? "Config [x]" : "Config"))
        {
            m_showConfig = !m_showConfig;
        }
        string modeLabel = (m_gizmoMode == 0) ? "Move" : ((m_gizmoMode == 1) ? "Rotate" : "Scale");
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), "Mode: " + modeLabel))
        {
            // The mode cycles 0, 1, 2 (Move, Rotate, Scale) and then back to 0.
            m_gizmoMode = (m_gizmoMode + 1) % 3;
        }
        // world (Global) vs object-local (Local) gizmo frame
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_localSpace ? "Local" : "Global"))
        {
            m_localSpace = !m_localSpace;
        }
        // Terrain editor mode
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_terrainMode ? "Terrain [x]" : "Terrain"))
        {
            m_terrainMode = !m_terrainMode;
            if (m_terrainMode)
            {
                // terrain and props are exclusive targets: drop the prop selection
                ClearSelection();
            }
        }
        GUI.color = m_collisionMode ? new Color(1.0f, 0.55f, 0.45f, 1f) : Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_collisionMode ? "Collision [x]" : "Collision"))
        {
            ToggleCollisionMode();
        }
        GUI.color = Color.white;
        GUI.color = m_propsHidden ? new Color(1f, 0.85f, 0.4f, 1f) : Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_propsHidden ? "Show Props" : "Hide Props"))
        {
            TogglePropsHidden();
        }
        GUI.color = Color.white;
        GUI.color = m_shadowsOn ? new Color(0.5f, 0.8f, 1f, 1f) : Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_shadowsOn ? "Shadows [x]" : "Shadows"))
        {
            ToggleShadows();
        }
        GUI.color = Color.white;
        GUI.color = m_skyFog ? new Color(0.5f, 0.8f, 1f, 1f) : Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_skyFog ? "Sky [x]" : "Sky"))
        {
            m_skyFog = !m_skyFog;
        }
        GUI.color = Color.white;
        GUI.color = m_showEnv ? new Color(0.6f, 1f, 0.7f, 1f) : Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_showEnv ? "Env [x]" : "Env"))
        {
            ToggleEnv();
        }
        GUI.color = Color.white;
        GUI.color = m_testPlay ? new Color(0.5f, 1f, 0.6f, 1f) : Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_testPlay ? "Test [x]" : "Test"))
        {
            ToggleTestPlay();
        }
        GUI.color = Color.white;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), "Reset Cam"))
        {
            ResetCamera();
        }
        // Clone and Delete are disabled without a selection; GUI.enabled is restored before Save.
        GUI.enabled = m_selected != null;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), "Clone"))
        {
            CloneSelected();
        }
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), "Delete"))
        {
            DeleteSelected();
        }
        GUI.enabled = true;
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), "Save"))
        {
            Save();
        }
        if (GUI.Button(TbSlot(ref tx, ref ty, bw, bh, gap), m_showDiag ? "Diag [x]" : "Diag"))
        {
            m_showDiag = !m_showDiag;
        }

        GUI.color = new Color(1f, 1f, 1f, 0.55f);
        if (m_testPlay)
        {
            GUI.Label(new Rect(10f, Screen.height - 22, Screen.width - 20, kTestGravity), "TEST PLAY | WASD move | Space jump | Shift run | RMB look | mouse-wheel zoom (0 = first person) | click Test to exit");
        }
        else if (m_terrainMode)
        {
            GUI.Label(new Rect(10f, Screen.height - 22, Screen.width - 20, kTestGravity), "TERRAIN | LMB paint/sculpt | SHIFT = invert (lower / erase / remove grass) | T tool | 1-4 type | [ ] size | Ctrl+Z undo | RMB look | Ctrl+S save");
        }
        else
        {
            GUI.Label(new Rect(10f, Screen.height - 22, Screen.width - 20, kTestGravity), "RMB look | WASD/QE fly | LMB pick | Ctrl/Shift multi | F frame | R/G mode | X Global/Local | C collision | H hide props | Ctrl+Z undo | Del | Ctrl+D clone | Ctrl+S save");
        }
        GUI.color = Color.white;
    }
}
