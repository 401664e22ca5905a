/*
 * Builds the editor's pickable prop list from renderers under the current dong root, and draws a
 * right-hand side panel in one of two modes: a paged palette for the current dong, or a paged,
 * searchable grid over the loaded asset catalog filtered to FX or non-FX entries. Both grids ask
 * for thumbnails lazily. Palette cells queue transforms that ProcessPreviewQueue renders through
 * one hidden camera on layer 31, and catalog cells queue asset names. A hovered FX catalog entry
 * is shown live by UpdateFxHoverPreview, which reads the m_fxHoverWant value that DrawCatalogGrid
 * resets and sets on each draw. Pressing on a cell fills the shared m_palDrag* fields and sets
 * m_palDragging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map-editor mode: the persistent authoring layer that coexists with
/// gameplay. This part holds the clickable prop pick layer, the props
/// palette side panel, the full asset catalog grid and the thumbnail
/// previews rendered for both.
/// </summary>
public partial class MapEditorMode : CnBehaviour
{
    // ==================== PROP PICK LAYER ====================

    void BuildPropList()
    {
        // The four m_prop* lists are parallel: index i in each describes the same pick entry, so
        // they are always cleared and appended together.
        m_propList.Clear(); m_propLabels.Clear(); m_propCenter.Clear(); m_propIsFx.Clear();
        // The flag is set before the root check, so a missing dong root still counts as built and
        // leaves an empty list.
        m_propListBuilt = true;
        Transform selRoot = CurrentDongRoot();
        if (selRoot == null) return;
        // Every editable object under the dong root, one entry per topmost
        // eligible root.
        Component[] all = selRoot.GetComponentsInChildren(typeof(Renderer), true);
        // Several renderers can resolve to the same manipulation root; this set keeps only the
        // first, so a chest made of ten renderers gives one entry.
        Dictionary<Transform, bool> seen = new Dictionary<Transform, bool>();
        // The list is capped at 1200 entries, and renderers beyond that are never looked at.
        for (int i = 0; i < all.Length && m_propList.Count < 1200; i++)
        {
            Renderer r = all[i] as Renderer;
            if (r == null) continue;
            // Renderers whose type name contains "Particle" are treated as FX and skip both the
            // active check and ShouldHide, so inactive particle systems still show up.
            bool fx = r.GetType().Name.IndexOf("Particle") >= 0;   // particle renderers
            if (!fx && !r.gameObject.active) continue;             // disabled scenery
            string gname = r.gameObject.name.ToLower();
            // This name filter runs for FX as well, so a particle object named "GroundDust" is
            // dropped too.
            if (gname.Contains("terrain") || gname.Contains("ground")) continue;
            if (!fx && ShouldHide(r)) continue;
            Transform top = ResolveManipRoot(r.transform);
            if (top == null || seen.ContainsKey(top)) continue;
            seen[top] = true;
            // Scenery FX are pickable too.
            bool isFx = fx || IsParticle(top);
            string id = MapOverlay.GetIdPath(top, selRoot);
            string pname = (isFx ? "[FX] " : "") + BestPropName(top);
            // The id path is added only when GetIdPath returns one, giving labels like "[FX] torch
            // [a/b]".
            if (id != null) pname += "  [" + id + "]";
            // The pick centre is the centre of the combined bounds, or the root's pivot when
            // CombinedBounds reports none.
            Bounds pb; Vector3 c = CombinedBounds(top, out pb) ? pb.center : top.position;
            m_propList.Add(top); m_propLabels.Add(pname); m_propCenter.Add(c); m_propIsFx.Add(isFx);
        }
    }

    /// <summary>Topmost CombineChildren-carrying ancestor of t below the dong
    /// root (ChestLight/ChestHeavy), or null when there is none.</summary>
    Transform CombineRoot(Transform t)
    {
        // The walk stops at the dong root without testing it, and it keeps overwriting found, so
        // the highest match below the root wins.
        Transform root = CurrentDongRoot();
        Transform found = null;
        for (Transform p = t; p != null && p != root; p = p.parent)
            if (p.GetComponent("CombineChildren") != null) found = p;
        return found;
    }

    /// <summary>Human-readable name for a pick entry: GO name unless it is a
    /// combine-artifact ("Combined Mesh"/"prop"/"" ) — then the mesh/material
    /// sampled off the renderer (sphere/chest.texture/Emit Orange/…).</summary>
    static string BestPropName(Transform t)
    {
        // When t is null, n is null and IsMeaningfulName fails, so the next line calls
        // GetComponentsInChildren on a null reference.
        string n = t != null ? t.name : null;
        if (IsMeaningfulName(n)) return n;
        // Fallback order: first a meaningful shared mesh name in the subtree, then a meaningful
        // shared material name, then the literal "prop". A GameObject named "Combined Mesh" with
        // mesh "sphere" gives "sphere".
        Component[] mfs = t.GetComponentsInChildren(typeof(MeshFilter));
        foreach (Component c in mfs)
        {
            MeshFilter mf = c as MeshFilter;
            if (mf != null && mf.sharedMesh != null && IsMeaningfulName(mf.sharedMesh.name))
                return mf.sharedMesh.name;
        }
        Component[] rs = t.GetComponentsInChildren(typeof(Renderer));
        foreach (Component c in rs)
        {
            Renderer r = c as Renderer;
            if (r != null && r.sharedMaterial != null && IsMeaningfulName(r.sharedMaterial.name))
                return r.sharedMaterial.name;
        }
        return "prop";
    }

    /// <summary>
    /// Rejects null or empty names and, ignoring case, generic names such as "prop", "mesh",
    /// "default" and anything starting with "material", e.g. "Material #3".
    /// </summary>
    static bool IsMeaningfulName(string s)
    {
        if (string.IsNullOrEmpty(s)) return false;
        string l = s.ToLower();
        return l != "prop" && l != "combined mesh" && l != "mesh" && l != "default"
            && !l.StartsWith("material");
    }

    /// <summary>Scenery particle detection: any component in the subtree
    /// whose type name contains "Particle".</summary>
    static bool IsParticle(Transform t)
    {
        if (t == null) return false;
        // Inactive children are searched as well, and every component type is checked, not only
        // renderers.
        Component[] all = t.GetComponentsInChildren(typeof(Component), true);
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] == null) continue;
            if (all[i].GetType().Name.IndexOf("Particle") >= 0) return true;
        }
        return false;
    }
    // ==================== PROPS PALETTE (side panel) ====================

    void DrawPalettePanel()
    {
        // The panel is 250 px wide, sits on the right screen edge, and runs from PanelTop down to
        // 26 px above the bottom.
        float pw = 250f;
        m_paletteRect = new Rect(Screen.width - pw, PanelTop(), pw, Screen.height - PanelTop() - 26);
        GUI.color = new Color(0.10f, 0.12f, 0.16f, 0.96f);
        GUI.Box(m_paletteRect, "");
        GUI.color = Color.white;
        float x = m_paletteRect.x + 8f, y = m_paletteRect.y + 4f;
        // Width of each of the three header buttons, which are laid out with 3 px gaps.
        float half = (pw - kTestWalk) / 3f - 2f;
        // The active mode button is tinted cyan: "This dong" when not in catalog mode, "All props"
        // for catalog without FX, "FX" for catalog with FX only.
        GUI.color = !m_catalogMode ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x, y, half, 18f), "This dong")) { m_catalogMode = false; }
        GUI.color = m_catalogMode && !m_fxOnly ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x + half + 3f, y, half, 18f), "All props"))
        { m_catalogMode = true; m_fxOnly = false; EnsureCatalog(); }
        GUI.color = m_catalogMode && m_fxOnly ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x + (half + 3f) * 2f, y, half, 18f), "FX"))
        { m_catalogMode = true; m_fxOnly = true; EnsureCatalog(); }
        GUI.color = Color.white;
        // Catalog mode hands the rest of the panel to DrawCatalogGrid. EnsureCatalog is safe to
        // call on every draw because it returns once a request exists or the catalog is loaded.
        if (m_catalogMode) { EnsureCatalog(); DrawCatalogGrid(pw, x); return; }
        if (!m_paletteBuilt) BuildPalette();
        float hy = m_paletteRect.y + 24f;
        GUI.Label(new Rect(x, hy, pw - 80f, 18f), "PALETTE  (" + m_palette.Count + ")");
        if (GUI.Button(new Rect(m_paletteRect.x + pw - 66f, hy, 60f, 18f), "Refresh"))
        { BuildPalette(); m_palettePage = 0; }
        hy += kTestGravity;
        string ns = GUI.TextField(new Rect(x, hy, pw - 70f, 18f), m_paletteSearch, 24);
        // Any change to the search text resets paging, so the user doesn't land on a page past the
        // new, shorter result list.
        if (ns != m_paletteSearch) { m_paletteSearch = ns; m_palettePage = 0; }
        if (GUI.Button(new Rect(m_paletteRect.x + pw - 56f, hy, 50f, 18f), "Clear"))
        { m_paletteSearch = ""; m_palettePage = 0; GUIUtility.keyboardControl = 0; }
        // While any control holds keyboard focus, m_textFocused is raised for the rest of the
        // editor to see.
        if (GUIUtility.keyboardControl != 0) m_textFocused = true;
        List<int> matches = new List<int>();
        string qs = m_paletteSearch != null ? m_paletteSearch.ToLower().Trim() : "";
        for (int i = 0; i < m_palette.Count; i++)
            if (qs.Length == 0 || (m_paletteLabels[i] != null && m_paletteLabels[i].ToLower().IndexOf(qs) >= 0)) matches.Add(i);
        // Three columns of square cells, each followed by an 18 px label strip.
        float slot = (pw - kTestWalk - 12f) / 3f, cellH = slot + 18f;
        hy += 22f;
        float rowY0 = hy + 22f;
        float gridH = m_paletteRect.y + m_paletteRect.height - kTestRun - rowY0;
        // At least one row is kept even when the panel is too short to fit a cell.
        int cols = 3, rows = Mathf.Max(1, (int)(gridH / cellH));
        int perPage = cols * rows;
        // Ceiling division: 20 matches with 9 per page give (20 + 8) / 9 = 3 pages, and zero
        // matches still give one page.
        int pages = Mathf.Max(1, (matches.Count + perPage - 1) / perPage);
        // Clamping keeps the page in range after the matches or the panel height shrink. On page 2
        // of that example, start = 18 and end = 20.
        m_palettePage = Mathf.Clamp(m_palettePage, 0, pages - 1);
        if (GUI.Button(new Rect(x, hy, kTestRun, 18f), "<") && m_palettePage > 0) m_palettePage--;
        GUI.Label(new Rect(x + 40f, hy, pw - 96f, 18f), "Page " + (m_palettePage + 1) + "/" + pages);
        if (GUI.Button(new Rect(m_paletteRect.x + pw - 42f, hy, kTestRun, 18f), ">") && m_palettePage < pages - 1) m_palettePage++;
        Vector2 mouse = Event.current.mousePosition;
        int hover = -1;
        int start = m_palettePage * perPage;
        int end = Mathf.Min(matches.Count, start + perPage);
        for (int k = start; k < end; k++)
        {
            int pi = matches[k]; int c = k - start;
            // Cell c sits at column c % 3 and row c / 3, so c = 4 is the middle column of the
            // second row.
            Rect cell = new Rect(x + (c % cols) * (slot + 6f), rowY0 + (c / cols) * cellH, slot, slot);
            Transform psrc = m_palette[pi];
            bool hov = cell.Contains(mouse);
            if (hov) hover = pi;
            // The hover pulse swings between 0 and 1 at 6 radians per real-time second and is zero
            // for cells that are not hovered.
            float hp = hov ? 0.5f + 0.5f * Mathf.Sin(Time.realtimeSinceStartup * 6f) : 0f;
            Color boxC = new Color(0.18f, 0.20f, 0.24f, 1f);
            GUI.color = hov ? Color.Lerp(boxC, new Color(0.30f, 0.42f, 0.58f, 1f), 0.4f + 0.6f * hp) : boxC;
            GUI.Box(cell, "");
            GUI.color = Color.white;
            Texture2D tex;
            // A cached thumbnail is drawn when present; otherwise the transform is queued once,
            // and the Contains check keeps it from being added again on each repaint.
            if (m_previewCache.TryGetValue(psrc, out tex) && tex != null)
                GUI.DrawTexture(cell, tex, ScaleMode.ScaleToFit, false);
            else if (!m_previewQueue.Contains(psrc))
                m_previewQueue.Add(psrc);
            if (hov) DrawOutline(cell, new Color(0.45f, 0.85f, 1f, 0.5f + 0.5f * hp), 2f);
            string lbl = m_paletteLabels[pi];
            // Labels longer than 15 characters are cut to 15 plus "..", so a full name is seen
            // only in the status strip.
            if (lbl != null && lbl.Length > 15) lbl = lbl.Substring(0, 15) + "..";
            GUI.color = hov ? new Color(0.75f, 0.95f, 1f, 1f) : new Color(0.85f, 0.87f, 0.9f, 1f);
            GUI.Label(new Rect(cell.x, cell.yMax + 1f, slot + 2f, kTestWalk), lbl);
            GUI.color = Color.white;
            // A press on a cell starts a drag with that transform and its m_palettePieces entry.
            // Using the event stops other controls from also handling the press.
            if (Event.current.type == EventType.MouseDown && cell.Contains(Event.current.mousePosition))
            { m_palDragSrc = psrc; m_palDragPieces = m_palettePieces[pi]; m_palDragging = true; Event.current.Use(); }
        }
        // Fixed bottom status strip: the short hover text only.
        Rect sr = new Rect(m_paletteRect.x + 4f, m_paletteRect.yMax - kTestRun + 4f, pw - 8f, kTestRun - 8f);
        GUI.color = new Color(0.05f, 0.06f, 0.09f, 0.96f);
        GUI.Box(sr, "");
        GUI.color = Color.white;
        // hover is a palette index, not a matches index, so it reads the label directly.
        string status = hover >= 0 ? m_paletteLabels[hover] : "hover a slot for its full name · drag to place";
        GUI.color = hover >= 0 ? new Color(0.85f, 0.95f, 1f, 1f) : new Color(0.55f, 0.6f, 0.68f, 1f);
        GUI.Label(new Rect(sr.x + 6f, sr.y + 2f, sr.width - 12f, sr.height - 4f), status);
        GUI.color = Color.white;
    }

    // ==================== FULL ASSET CATALOG (all shared bundles) ====================
    bool IsFxCatalog(CatalogProp cp)
    {
        // An asset counts as FX when it is listed in m_catFx, when its area is
        // prefabs/effect/effects, or when its label starts with one of three prefixes. All
        // comparisons ignore case except the m_catFx lookup.
        if (m_catFx.ContainsKey(cp.name)) return true;
        string a = cp.area != null ? cp.area.ToLower() : "";
        if (a == "prefabs" || a == "effect" || a == "effects") return true;
        string l = cp.label != null ? cp.label.ToLower() : "";
        return l.StartsWith("epe") || l.StartsWith("es[") || l.StartsWith("ps[");
    }

    void DrawCatalogGrid(float pw, float x0)
    {
        // Reset on every draw, so m_fxHoverWant stays null unless an FX cell is hovered during
        // this pass.
        m_fxHoverWant = null;
        float hy = m_paletteRect.y + 24f;
        if (!m_catalogLoaded)
        {
            GUI.Label(new Rect(x0, hy, pw - kTestWalk, 18f), "Loading catalog...");
            return;
        }
        GUI.Label(new Rect(x0, hy, pw - kTestWalk, 18f), (m_fxOnly ? "FX  (" : "ALL PROPS  (") + m_catalog.Count + ")");
        hy += kTestGravity;
        string ns = GUI.TextField(new Rect(x0, hy, pw - 70f, 18f), m_catalogSearch, 24);
        if (ns != m_catalogSearch) { m_catalogSearch = ns; m_catalogPage = 0; }
        if (GUI.Button(new Rect(m_paletteRect.x + pw - 56f, hy, 50f, 18f), "Clear"))
        { m_catalogSearch = ""; m_catalogPage = 0; GUIUtility.keyboardControl = 0; }
        if (GUIUtility.keyboardControl != 0) m_textFocused = true;
        List<int> matches = new List<int>();
        string qs = m_catalogSearch != null ? m_catalogSearch.ToLower().Trim() : "";
        for (int i = 0; i < m_catalog.Count; i++)
        {
            var cp = m_catalog[i];
            // Names in m_catHidden never appear in either catalog view.
            if (m_catHidden.ContainsKey(cp.name)) continue;
            // FX assets appear only in FX mode and all others only in "All props".
            if (IsFxCatalog(cp) != m_fxOnly) continue;
            // The query matches either the label or the area, so typing an area name lists that
            // whole area.
            if (qs.Length == 0 || (cp.label != null && cp.label.ToLower().IndexOf(qs) >= 0) || (cp.area != null && cp.area.ToLower().IndexOf(qs) >= 0)) matches.Add(i);
        }
        float slot = (pw - kTestWalk - 12f) / 3f, cellH = slot + 18f;
        hy += 22f;
        float rowY0 = hy + 22f;
        float gridH = m_paletteRect.y + m_paletteRect.height - kTestRun - rowY0;
        int cols = 3, rows = Mathf.Max(1, (int)(gridH / cellH));
        int perPage = cols * rows;
        int pages = Mathf.Max(1, (matches.Count + perPage - 1) / perPage);
        m_catalogPage = Mathf.Clamp(m_catalogPage, 0, pages - 1);
        if (GUI.Button(new Rect(x0, hy, kTestRun, 18f), "<") && m_catalogPage > 0) m_catalogPage--;
        GUI.Label(new Rect(x0 + 40f, hy, pw - 96f, 18f), "Page " + (m_catalogPage + 1) + "/" + pages);
        if (GUI.Button(new Rect(m_paletteRect.x + pw - 42f, hy, kTestRun, 18f), ">") && m_catalogPage < pages - 1) m_catalogPage++;
        Vector2 mouse = Event.current.mousePosition;
        int hover = -1;
        int start = m_catalogPage * perPage;
        int end = Mathf.Min(matches.Count, start + perPage);
        for (int k = start; k < end; k++)
        {
            int ci = matches[k]; int c = k - start;
            Rect cell = new Rect(x0 + (c % cols) * (slot + 6f), rowY0 + (c / cols) * cellH, slot, slot);
            var cp = m_catalog[ci];
            bool hov = cell.Contains(mouse);
            if (hov) hover = ci;
            // Only m_catFx membership decides the purple tint and live preview. An asset that is
            // FX only by area or label prefix goes through the normal thumbnail path.
            bool isFx = m_catFx.ContainsKey(cp.name);
            if (isFx && hov) m_fxHoverWant = cp.name;
            float hp = hov ? 0.5f + 0.5f * Mathf.Sin(Time.realtimeSinceStartup * 6f) : 0f;
            Color boxC = isFx ? new Color(0.30f, 0.22f, 0.40f, 1f) : new Color(0.18f, 0.20f, 0.24f, 1f);
            GUI.color = hov ? Color.Lerp(boxC, new Color(0.30f, 0.42f, 0.58f, 1f), 0.4f + 0.6f * hp) : boxC;
            GUI.Box(cell, "");
            GUI.color = Color.white;
            Texture2D tex;
            if (isFx)
            {
                // The live texture is drawn only when the preview already shows this very asset;
                // otherwise an "[FX]" placeholder is drawn.
                if (hov && m_fxHoverName == cp.name && m_fxHoverTex != null)
                    GUI.DrawTexture(cell, m_fxHoverTex, ScaleMode.ScaleToFit, false);
                else
                {
                    GUI.color = new Color(0.85f, 0.75f, 1f, 1f);
                    GUI.Label(new Rect(cell.x, cell.y + slot * 0.5f - 10f, slot, kTestGravity), "  [FX]");
                    GUI.color = Color.white;
                }
            }
            else if (m_catPreviewCache.TryGetValue(cp.name, out tex))
            { if (tex != null) GUI.DrawTexture(cell, tex, ScaleMode.ScaleToFit, false); }
            else if (!m_catPreviewQueue.Contains(cp.name))
                m_catPreviewQueue.Add(cp.name);
            if (hov) DrawOutline(cell, new Color(0.45f, 0.85f, 1f, 0.5f + 0.5f * hp), 2f);
            string lbl = cp.label;
            if (lbl != null && lbl.Length > 15) lbl = lbl.Substring(0, 15) + "..";
            GUI.color = hov ? new Color(0.75f, 0.95f, 1f, 1f) : new Color(0.85f, 0.87f, 0.9f, 1f);
            GUI.Label(new Rect(cell.x, cell.yMax + 1f, slot + 2f, kTestWalk), lbl);
            GUI.color = Color.white;
            if (Event.current.type == EventType.MouseDown && cell.Contains(Event.current.mousePosition))
            { m_palDragAsset = cp.name; m_palDragSrc = null; m_palDragPieces = null; m_palDragging = true; Event.current.Use(); }
        }
        Rect sr = new Rect(m_paletteRect.x + 4f, m_paletteRect.yMax - kTestRun + 4f, pw - 8f, kTestRun - 8f);
        GUI.color = new Color(0.05f, 0.06f, 0.09f, 0.96f);
        GUI.Box(sr, "");
        GUI.color = Color.white;
        // hover is an index into m_catalog, so the strip shows "area / label" for the hovered
        // asset.
        string status = hover >= 0 ? (m_catalog[hover].area + " / " + m_catalog[hover].label) : "all game props (shared bundles) · drag to place";
        GUI.color = hover >= 0 ? new Color(0.85f, 0.95f, 1f, 1f) : new Color(0.55f, 0.6f, 0.68f, 1f);
        GUI.Label(new Rect(sr.x + 6f, sr.y + 2f, sr.width - 12f, sr.height - 4f), status);
        GUI.color = Color.white;
    }

    Texture2D WhiteTex()
    {
        // Built lazily once as a 1x1 white texture. GUI.color tints it into solid fills.
        if (m_whiteTex == null)
        {
            m_whiteTex = new Texture2D(1, 1);
            m_whiteTex.SetPixel(0, 0, Color.white);
            m_whiteTex.Apply();
            // Hidden from the hierarchy and not saved with the scene.
            m_whiteTex.hideFlags = HideFlags.HideAndDontSave;
        }
        return m_whiteTex;
    }

    /// <summary>
    /// Draws four strips of thickness t along the inner edges of r, then puts back the caller's
    /// GUI.color.
    /// </summary>
    void DrawOutline(Rect r, Color c, float t)
    {
        Texture2D wt = WhiteTex();
        Color prev = GUI.color; GUI.color = c;
        GUI.DrawTexture(new Rect(r.x, r.y, r.width, t), wt);
        GUI.DrawTexture(new Rect(r.x, r.yMax - t, r.width, t), wt);
        GUI.DrawTexture(new Rect(r.x, r.y, t, r.height), wt);
        GUI.DrawTexture(new Rect(r.xMax - t, r.y, t, r.height), wt);
        GUI.color = prev;
    }

    void ProcessPreviewQueue()
    {
        // At most two queued transforms are handled per call, whether they render or are skipped.
        int budget = 2;   // previews are throttled on purpose: each renders its own camera pass
        while (budget-- > 0 && m_previewQueue.Count > 0)
        {
            Transform src = m_previewQueue[0];
            m_previewQueue.RemoveAt(0);
            // Destroyed or already cached sources are removed from the queue without using a
            // render. A null result isn't cached, so the cell queues it again on a later draw.
            if (src == null || m_previewCache.ContainsKey(src)) continue;
            Texture2D tex = RenderPreview(src);
            if (tex != null) m_previewCache[src] = tex;
        }
    }

    void EnsurePreviewCam()
    {
        if (m_previewCam != null) return;
        GameObject go = new GameObject("MapEditorPreviewCam");
        go.hideFlags = HideFlags.HideAndDontSave;
        m_previewCam = go.AddComponent(typeof(Camera)) as Camera;
        // A disabled camera renders only when Render() is called.
        m_previewCam.enabled = false;                         // manual Render() only
        m_previewCam.clearFlags = CameraClearFlags.SolidColor;
        m_previewCam.backgroundColor = new Color(0.13f, 0.15f, 0.18f, 1f);
        m_previewCam.fieldOfView = 30f;
    }

    /// <summary>Thumbnail of a prop: renders the live object isolated on
    /// layer 31, framed to its combined bounds, then reads it back and flips
    /// it vertically. Returns a new texture; the caller owns it.</summary>
    Texture2D RenderPreview(Transform src)
    {
        EnsurePreviewCam();
        if (m_previewCam == null || src == null) return null;
        Bounds b;
        if (!CombinedBounds(src, out b)) return null;
        // The radius is half the bounds diagonal, with a floor that keeps zero-size bounds from
        // placing the camera on the centre.
        float rad = Mathf.Max(0.001f, b.extents.magnitude);
        Vector3 viewDir = new Vector3(0.6f, 0.5f, -1f).normalized;
        // The camera backs off 3.2 radii along a fixed up-right-front diagonal and looks at the
        // centre.
        m_previewCam.transform.position = b.center - viewDir * rad * 3.2f;
        m_previewCam.transform.LookAt(b.center);
        // The near plane is a tenth of the radius, and never less than 0.01.
        m_previewCam.nearClipPlane = Mathf.Max(0.01f, rad * 0.1f);
        m_previewCam.farClipPlane = rad * kTestGravity + kTestGravity;
        Component[] trs = src.GetComponentsInChildren(typeof(Transform), true);
        int[] oldLayers = new int[trs.Length];
        for (int i = 0; i < trs.Length; i++)
        {
            Transform c = trs[i] as Transform;
            if (c == null) continue;
            // Each object's layer is saved by index so the same array can put it back after the
            // render.
            oldLayers[i] = c.gameObject.layer;
            c.gameObject.layer = 31;
        }
        // int.MinValue sets only bit 31, so the camera sees nothing but the objects just moved to
        // layer 31.
        m_previewCam.cullingMask = int.MinValue;               // ONLY the isolated layer
        RenderTexture rt = RenderTexture.GetTemporary(kPreviewSize, kPreviewSize, kTerrainUndoMax);
        m_previewCam.targetTexture = rt;
        // The active render texture is saved before Render and made active only afterwards,
        // because ReadPixels reads from the active target.
        RenderTexture prevRT = RenderTexture.active;
        m_previewCam.Render();
        RenderTexture.active = rt;
        Texture2D tex = new Texture2D(kPreviewSize, kPreviewSize, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, 96, 96), 0, 0);
        // ReadPixels' row origin is the bottom-left corner: flip the rows.
        Color[] pixels = tex.GetPixels();
        Color[] flipped = new Color[pixels.Length];
        for (int y = 0; y < kPreviewSize; y++)
            Array.Copy(pixels, y * kPreviewSize, flipped, (95 - y) * kPreviewSize, kPreviewSize);
        tex.SetPixels(flipped);
        tex.Apply();
        // The active target, camera target and temporary texture are released before the layers
        // are put back.
        RenderTexture.active = prevRT;
        m_previewCam.targetTexture = null;
        RenderTexture.ReleaseTemporary(rt);
        for (int i = 0; i < trs.Length; i++)
        {
            Transform c = trs[i] as Transform;
            if (c != null) c.gameObject.layer = oldLayers[i];
        }
        return tex;
    }

    void ClearPreviews()
    {
        // RenderPreview hands out new textures, so they are destroyed here along with clearing the
        // cache and any pending requests.
        foreach (Texture2D t in m_previewCache.Values)
            if (t != null) UnityEngine.Object.Destroy(t);
        m_previewCache.Clear();
        m_previewQueue.Clear();
    }

    /// <summary>One live 96px preview of the FX the cursor is hovering in
    /// the catalog grid (a full instance spawned far below the walkable area,
    /// respawned when the hovered asset changes and re-rendered on every
    /// call).</summary>
    void UpdateFxHoverPreview()
    {
        // The instance is respawned when the hovered asset changes, and also when one is still
        // wanted but the old instance has been destroyed.
        if (m_fxHoverWant != m_fxHoverName || (m_fxHoverWant != null && m_fxHoverGo == null))
        {
            if (m_fxHoverGo != null) { UnityEngine.Object.Destroy(m_fxHoverGo); m_fxHoverGo = null; }
            m_fxHoverName = m_fxHoverWant;
            if (m_fxHoverName != null)
            {
                // Spawned far below the scene so it doesn't show in normal play views, and only
                // the layer-31 camera renders it.
                m_fxHoverGo = MapOverlay.SpawnCatalogAsset(m_fxHoverName, new Vector3(0f, -90000f, 0f), Quaternion.identity);
                if (m_fxHoverGo != null)
                {
                    m_fxHoverGo.name = "__fxpreview";
                    foreach (Component ch in m_fxHoverGo.GetComponentsInChildren(typeof(Transform), true))
                    { Transform ct = ch as Transform; if (ct != null) ct.gameObject.layer = 31; }
                }
            }
        }
        if (m_fxHoverGo == null) return;
        // Layers are set again on every call so any transform now in the subtree is on layer 31,
        // and they are never put back because the instance exists only for this preview.
        foreach (Component ch in m_fxHoverGo.GetComponentsInChildren(typeof(Transform), true))
        { Transform ct = ch as Transform; if (ct != null) ct.gameObject.layer = 31; }
        EnsurePreviewCam();
        if (m_previewCam == null) return;
        // The default aim point is 2.5 units above the pivot. It is replaced by the bounds centre
        // only when the bounds are larger than 0.5 in extent.
        Vector3 c = m_fxHoverGo.transform.position + new Vector3(0f, 2.5f, 0f);
        Bounds pb;
        if (CombinedBounds(m_fxHoverGo.transform, out pb) && pb.extents.magnitude > 0.5f) c = pb.center;
        // The radius is fixed at 6 rather than taken from bounds, so the framing stays steady as
        // the effect grows or shrinks.
        float rad = 6f;
        Vector3 viewDir = new Vector3(0.25f, 0.18f, -1f).normalized;
        m_previewCam.transform.position = c - viewDir * rad * 3f;
        m_previewCam.transform.LookAt(c);
        m_previewCam.nearClipPlane = 0.1f;
        m_previewCam.farClipPlane = rad * kTestGravity + 80f;
        m_previewCam.cullingMask = int.MinValue;
        RenderTexture rt = RenderTexture.GetTemporary(kPreviewSize, kPreviewSize, kTerrainUndoMax);
        m_previewCam.targetTexture = rt;
        RenderTexture prevRT = RenderTexture.active;
        m_previewCam.Render();
        RenderTexture.active = rt;
        // One texture is reused across frames instead of a new one per render, so nothing is
        // handed to a caller.
        if (m_fxHoverTex == null)
        {
            m_fxHoverTex = new Texture2D(kPreviewSize, kPreviewSize, TextureFormat.RGB24, false);
            m_fxHoverTex.hideFlags = HideFlags.HideAndDontSave;
        }
        m_fxHoverTex.ReadPixels(new Rect(0, 0, 96, 96), 0, 0);
        Color[] src = m_fxHoverTex.GetPixels();
        Color[] flipped = new Color[src.Length];
        for (int y = 0; y < kPreviewSize; y++)
            Array.Copy(src, y * kPreviewSize, flipped, (95 - y) * kPreviewSize, kPreviewSize);
        m_fxHoverTex.SetPixels(flipped);
        m_fxHoverTex.Apply();
        RenderTexture.active = prevRT;
        m_previewCam.targetTexture = null;
        RenderTexture.ReleaseTemporary(rt);
    }

    void EnsureCatalog()
    {
        // At most one request is started: nothing happens while one is pending or after the
        // catalog is loaded.
        if (m_catalogLoaded || m_catalogWww != null) return;
        m_catalogWww = new WWW(AssetLoader.BaseUrl + "props_catalog.json?v=5");
    }
}
