using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The map editor's helpers that the other pieces call: number and JSON writing for the overlay
/// (in the form MapOverlay reads back), the terrain under a point, the paint-layer tools, the
/// ground shadows of props, the selection's in-game flags and the toolbar toggles.
/// </summary>
public partial class MapEditorMode : CnBehaviour {

    // ---- Numbers and JSON ----

    /// <summary>A float as JSON and the TRS fields take it: invariant culture, at most 4 decimals.</summary>
    static string F(float v) {
        return v.ToString("0.####", CultureInfo.InvariantCulture);
    }

    static string Vec3(Vector3 v) {
        return "[" + F(v.x) + "," + F(v.y) + "," + F(v.z) + "]";
    }

    static void AppendComma(StringBuilder sb, ref bool first) {
        if (!first) sb.Append(",");
        first = false;
    }

    /// <summary>The local pose, as MapOverlay.ApplyTransform reads "pos", "rot" and "scale".</summary>
    static void AppendTrs(StringBuilder sb, Transform t) {
        sb.Append("\"pos\":").Append(Vec3(t.localPosition))
          .Append(",\"rot\":").Append(Vec3(t.localEulerAngles))
          .Append(",\"scale\":").Append(Vec3(t.localScale));
    }

    /// <summary>Grass of a grassed terrain: one byte per cell, a whole w*h plane per layer.</summary>
    private void AppendGrass(StringBuilder sb, Terrain terrain) {
        if (terrain == null || !m_grassedTerrains.ContainsKey(terrain)) {
            m_lastGrassDbg = "grass: " + (terrain == null ? "no terrain" : "not grassed");
            return;
        }
        TerrainData td = terrain.terrainData;
        int w = td.detailWidth, h = td.detailHeight;
        int layers = td.detailPrototypes != null ? td.detailPrototypes.Length : 0;
        if (layers <= 0) { m_lastGrassDbg = "grass: no layers"; return; }
        byte[] raw = new byte[w * h * layers];
        for (int l = 0; l < layers; l++) {
            int[,] d = td.GetDetailLayer(0, 0, w, h, l);
            int baseIdx = l * w * h;
            for (int z = 0; z < h; z++)
                for (int x = 0; x < w; x++)
                    raw[baseIdx + z * w + x] = (byte)Mathf.Clamp(d[z, x], 0, 255);
        }
        sb.Append(",\"grass\":{\"w\":").Append(w).Append(",\"h\":").Append(h).Append(",\"layers\":").Append(layers)
          .Append(",\"data\":\"").Append(System.Convert.ToBase64String(raw)).Append("\"}");
        m_lastGrassDbg = "grass: " + w + "x" + h + "x" + layers;
    }

    /// <summary>The terrain's lightmap flatten mask (a square grid) with its brightness.</summary>
    private void AppendLmFlat(StringBuilder sb, Terrain terrain) {
        byte[] mask;
        if (terrain == null || !m_lmFlat.TryGetValue(terrain, out mask) || mask == null) return;
        int side = (int)System.Math.Sqrt(mask.Length);
        sb.Append(",\"lmflat\":{\"w\":").Append(side).Append(",\"h\":").Append(side)
          .Append(",\"mul\":").Append(F(LmMul(terrain)))
          .Append(",\"data\":\"").Append(System.Convert.ToBase64String(mask)).Append("\"}");
    }

    /// <summary>The paint layers swapped on the terrain, in the order they were swapped.</summary>
    private void AppendLayerSwap(StringBuilder sb, Terrain terrain) {
        List<int[]> swaps;
        if (terrain == null || !m_layerSwaps.TryGetValue(terrain, out swaps) || swaps.Count == 0) return;
        sb.Append(",\"layerswap\":[");
        for (int i = 0; i < swaps.Count; i++) {
            if (i > 0) sb.Append(",");
            sb.Append("[").Append(swaps[i][0]).Append(",").Append(swaps[i][1]).Append("]");
        }
        sb.Append("]");
    }

    // ---- Terrain ----

    /// <summary>The terrain of the dong a point lies in (dongs sit on a 512-unit grid).</summary>
    private Terrain TerrainUnder(Vector3 p) {
        return FindTerrain((int)(p.x / DongLoader.GridSize), (int)(p.z / DongLoader.GridSize));
    }

    private void EnsureLayerNames(Terrain lt) {
        if (lt == null || (m_layerNames != null && m_layerTerrain == lt)) return;
        m_layerTerrain = lt;
        SplatPrototype[] sp = lt.terrainData.splatPrototypes;
        m_layerNames = new string[sp != null ? sp.Length : 0];
        for (int i = 0; i < m_layerNames.Length; i++)
            m_layerNames[i] = sp[i].texture != null ? sp[i].texture.name : "L" + i;
    }

    private void EnsureGrassLayers(Terrain lt) {
        if (lt == null || (m_grassNames != null && m_grassTerrain == lt)) return;
        m_grassTerrain = lt;
        DetailPrototype[] dp = lt.terrainData.detailPrototypes;
        m_grassNames = new string[dp != null ? dp.Length : 0];
        for (int i = 0; i < m_grassNames.Length; i++) {
            if (dp[i].prototypeTexture != null) m_grassNames[i] = dp[i].prototypeTexture.name;
            else if (dp[i].prototype != null) m_grassNames[i] = dp[i].prototype.name;
            else m_grassNames[i] = "G" + i;
        }
    }

    /// <summary>The lightmap brightness set for a terrain; 1 when none is set.</summary>
    private float LmMul(Terrain t) {
        float mul;
        return (t != null && m_lmMul.TryGetValue(t, out mul)) ? mul : 1f;
    }

    /// <summary>Makes every texel's layer weights sum to 1; a texel with no weight gets layer 0.</summary>
    private void NormalizeSplats(Terrain t) {
        TerrainData td = t.terrainData;
        int w = td.alphamapWidth, h = td.alphamapHeight, layers = td.alphamapLayers;
        if (layers <= 0) return;
        float[,,] maps = td.GetAlphamaps(0, 0, w, h);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++) {
                float sum = 0f;
                for (int l = 0; l < layers; l++) sum += maps[y, x, l];
                if (sum <= 0f) { maps[y, x, 0] = 1f; continue; }
                for (int l = 0; l < layers; l++) maps[y, x, l] /= sum;
            }
        td.SetAlphamaps(0, 0, maps);
        m_paintedTerrains[t] = true;
        m_saveStatus = "[gridpaint-v198] weights fixed on " + t.name;
        m_saveStatusFrames = 120;
    }

    /// <summary>
    /// Moves paint layer n (4 and up, the dark group) into slot n - 4 of the bright group: the two
    /// textures change places and so do their weights, so the ground keeps its look. The swap is
    /// recorded for the overlay, which swaps the textures again on load.
    /// </summary>
    private void SwapLayers(Terrain t, int layer) {
        TerrainData td = t.terrainData;
        SplatPrototype[] sp = td.splatPrototypes;
        int other = layer - 4;
        if (sp == null || other < 0 || layer >= sp.Length) return;
        SplatPrototype tmp = sp[other]; sp[other] = sp[layer]; sp[layer] = tmp;
        td.splatPrototypes = sp;
        int w = td.alphamapWidth, h = td.alphamapHeight;
        if (layer < td.alphamapLayers) {
            float[,,] maps = td.GetAlphamaps(0, 0, w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) {
                    float a = maps[y, x, other]; maps[y, x, other] = maps[y, x, layer]; maps[y, x, layer] = a;
                }
            td.SetAlphamaps(0, 0, maps);
        }
        List<int[]> swaps;
        if (!m_layerSwaps.TryGetValue(t, out swaps)) { swaps = new List<int[]>(); m_layerSwaps[t] = swaps; }
        swaps.Add(new int[] { other, layer });
        m_paintedTerrains[t] = true;
        m_layerNames = null;
        m_paintLayer = other;
        m_saveStatus = "[gridpaint-v198] swapped L" + layer + " into L" + other;
        m_saveStatusFrames = 120;
    }

    // ---- Ground shadows ----

    /// <summary>Whether the editor painted this prop's ground shadow (and keeps a copy to restore).</summary>
    private bool PropShadowPainted(Transform prop) {
        return m_shadowPainted.ContainsKey(prop);
    }

    /// <summary>Props marked not to cast a shadow.</summary>
    private bool ShadowSuppressed(Transform prop) {
        string id = PropId(prop);
        return id != null && m_noShadowIds.ContainsKey(id);
    }

    /// <summary>
    /// After a prop moved, its ground shadow follows it; a prop marked without shadow only has
    /// the ground healed where it stood, as MapOverlay does when it loads a move.
    /// </summary>
    private void ShadowAfterMove(Transform prop, Vector3 worldBefore) {
        if (m_npcMode && m_npcSpawned.Contains(prop)) return;
        Terrain terr = TerrainUnder(prop.position);
        if (terr == null) return;
        if (ShadowSuppressed(prop)) {
            LightmapShadows.HealPropAt(terr, prop, worldBefore);
        } else {
            LightmapShadows.MoveShadow(terr, prop, worldBefore);
            m_shadowPainted[prop] = true;
        }
        LightmapShadows.FlushAll();
    }

    /// <summary>Heals the ground under every prop marked without shadow.</summary>
    private void QueueHealAllMarked() {
        Transform root = CurrentDongRoot();
        if (root == null) return;
        foreach (KeyValuePair<string, bool> kv in m_noShadowIds) {
            Transform t = MapOverlay.ResolveId(root, kv.Key);
            if (t == null) continue;
            Terrain terr = TerrainUnder(t.position);
            if (terr != null) LightmapShadows.HealProp(terr, t);
        }
        LightmapShadows.FlushAll();
    }

    private void ToggleShadows() {
        m_shadowsOn = !m_shadowsOn;
        if (m_shadowsOn) {
            LightmapShadows.ShowEdited();
            QueueHealAllMarked();
        } else {
            LightmapShadows.DisplayEdited = false;
            LightmapShadows.FlushAll();
        }
    }

    // ---- Selection flags ----

    private bool SelectedCastsShadow() {
        return m_selected != null && !ShadowSuppressed(m_selected);
    }

    /// <summary>Marks the selection with or without shadow and repaints or heals its ground shadow.</summary>
    private void SetCastShadowForSelection(bool cast) {
        for (int i = 0; i < m_selection.Count; i++) {
            Transform t = m_selection[i];
            string id = t != null ? PropId(t) : null;
            if (id == null) continue;
            if (cast) {
                m_noShadowIds.Remove(id);
                Terrain terr = TerrainUnder(t.position);
                if (terr != null) { LightmapShadows.PaintShadow(terr, t); m_shadowPainted[t] = true; }
            } else {
                RemovePropShadowNow(t);
                m_noShadowIds[id] = true;
            }
        }
        LightmapShadows.FlushAll();
    }

    private bool SelectedHasCollision() {
        string id = m_selected != null ? PropId(m_selected) : null;
        return id != null && !m_noCollisionIds.ContainsKey(id);
    }

    /// <summary>Marks the selection solid or passable for the server's collision export.</summary>
    private void SetCollisionForSelection(bool solid) {
        for (int i = 0; i < m_selection.Count; i++) {
            string id = m_selection[i] != null ? PropId(m_selection[i]) : null;
            if (id == null) continue;
            if (solid) m_noCollisionIds.Remove(id); else m_noCollisionIds[id] = true;
        }
        m_collisionDirty = true;
    }

    private bool SelectedShown() {
        string id = m_selected != null ? PropId(m_selected) : null;
        return id != null && !m_hiddenIds.ContainsKey(id);
    }

    /// <summary>Marks the selection shown or hidden in the game (the overlay's "hidden" list).</summary>
    private void SetShowForSelection(bool show) {
        for (int i = 0; i < m_selection.Count; i++) {
            string id = m_selection[i] != null ? PropId(m_selection[i]) : null;
            if (id == null) continue;
            if (show) m_hiddenIds.Remove(id); else m_hiddenIds[id] = true;
        }
    }

    // ---- Toolbar ----

    /// <summary>The collision view and the terrain tools exclude each other.</summary>
    private void ToggleCollisionMode() {
        m_collisionMode = !m_collisionMode;
        if (m_collisionMode) {
            m_terrainMode = false;
            m_collisionDirty = true;
        }
    }

    private void ToggleTestPlay() {
        if (m_testPlay) ExitTestPlay();
        else EnterTestPlay();
    }
}
