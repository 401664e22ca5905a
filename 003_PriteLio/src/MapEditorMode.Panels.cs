/*
 * Draws the map editor's GUI panels and turns their buttons, sliders, text fields and toggles into
 * editor actions. Immediate-mode controls are rebuilt and re-read on every call, so anything that
 * must survive between draws lives in member fields: text buffers, the m_trsBuf array, and the
 * "...For" fields that record which selected object a buffer was filled from. Grid clicks, step
 * buttons and typed names all funnel through GoToDong, which bounds-checks before calling
 * BeginEditing. The selection panel edits the transform through a refill-then-apply cycle
 * (RefillTrs fills the buffers, ApplyTrs parses them back with undo). It also edits NPC type, icon
 * effect and show flags, and forms or breaks groups with undo steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

// The map editor's GUI panels: diagnostics strip, map grid + terrain quality,
// config paths (PlayerPrefs), and the selection / TRS panel.

public partial class MapEditorMode : CnBehaviour
{
    /// <summary>
    /// Read-only diagnostics strip that only formats counters and camera info kept in other fields;
    /// it sits 8 px left of the palette when the palette is open, otherwise 8 px from the screen's
    /// right edge.
    /// </summary>
    private void DrawDiag()
    {
        Vector3 cp = (m_cam != null) ? m_cam.transform.position : Vector3.zero;
        // -1 marks a null AssetLoader.bundleVersions, so it can be told apart from an empty
        // collection, which shows 0.
        int bundles = (AssetLoader.bundleVersions != null) ? AssetLoader.bundleVersions.Count : -1;
        float rightEdge = (m_paletteOpen ? m_paletteRect.x : Screen.width) - 8f;
        // Fixed 422×86 box whose right side sits at rightEdge; the labels below sit 4, 23 and 42
        // px from its top, the last one 40 px tall to leave room for a second line of camera info.
        Rect dr = new Rect(rightEdge - 422f, PanelTop(), 422f, 86f);
        GUI.color = new Color(0f, 0f, 0f, 0.6f);
        GUI.Box(dr, "");
        GUI.color = Color.white;
        GUI.Label(new Rect(dr.x + 8f, dr.y + 4f, dr.width - 16f, 20f),
            "dongKids=" + m_diagDongKids + "  rend=" + m_diagRend + "(en=" + m_diagRendEnabled + ")  cams=" + m_diagCams
            + "  baseUrl=" + AssetLoader.HasBaseUrl);
        GUI.Label(new Rect(dr.x + 8f, dr.y + 23f, dr.width - 16f, 20f),
            "cam=(" + (int)cp.x + "," + (int)cp.y + "," + (int)cp.z + ")  bundles=" + bundles + "  mapWWW=" + m_diagMapWWW + "  upd=" + m_updateCount + "  dt=" + m_lastDt.ToString("0.000"));
        GUI.Label(new Rect(dr.x + 8f, dr.y + 42f, dr.width - 16f, 40f), "cams: " + m_diagCamInfo);
    }

    /// <summary>
    /// Navigation panel: step buttons, a typed-name field and a 16×16 clickable grid all route
    /// through GoToDong, followed by live sliders for terrain quality, look sensitivity and fly
    /// speed.
    /// </summary>
    private void DrawMapsPanel()
    {
        float S = kTestGravity;        // grid cell size
        float pad = 8f;
        // Width is the grid plus padding on both sides; kTestGravity is used as the cell size
        // here.
        float gridPx = 16 * S + pad * 2f;    // 16x16 grid
        float pw = gridPx;
        // Height stacks the grid with fixed allowances for the rows above it and the slider block
        // below; adding a slider row means raising these constants, or the new row is drawn past
        // the bottom of the box.
        float ph = 16 * S + 118f + 70f + 46f;   // + terrain-quality sliders

        float x = NextPanelX(pw);
        m_mapsRect = new Rect(x, PanelTop(), pw, ph);
        GUI.color = new Color(0.1f, 0.12f, 0.16f, 0.96f);
        GUI.Box(m_mapsRect, "");
        GUI.color = Color.white;
        GUI.Label(new Rect(m_mapsRect.x + 8f, m_mapsRect.y + 4f, pw - 16f, 20f), "MAPS  —  go to dong");

        // X/Y step row
        float rx = m_mapsRect.x + 8f, ry = m_mapsRect.y + 26f;
        GUI.Label(new Rect(rx, ry, 36f, 20f), "X " + TargetX);
        // Stepping past 0 or 15 does nothing, because GoToDong ignores out-of-range cells.
        if (GUI.Button(new Rect(rx + 38f, ry, 22f, 20f), "-")) GoToDong(TargetX - 1, TargetY);
        if (GUI.Button(new Rect(rx + 62f, ry, 22f, 20f), "+")) GoToDong(TargetX + 1, TargetY);
        GUI.Label(new Rect(rx + 96f, ry, 36f, 20f), "Y " + TargetY);
        if (GUI.Button(new Rect(rx + 134f, ry, 22f, 20f), "-")) GoToDong(TargetX, TargetY - 1);
        if (GUI.Button(new Rect(rx + 158f, ry, 22f, 20f), "+")) GoToDong(TargetX, TargetY + 1);
        if (GUI.Button(new Rect(rx + 192f, ry, 60f, 20f), "Reload"))
        {
            // Reload is just GoToDong on the current cell, which reruns BeginEditing for it.
            GoToDong(TargetX, TargetY);
        }

        // type-to-go row: "map_15_15" / "15_15" / "15 15" → go straight there
        float ty = ry + 26f;
        // A length of 9 fits the longest accepted form, map_15_15.
        m_mapInput = GUI.TextField(new Rect(rx, ty, 130f, 20f), m_mapInput, 9);
        if (GUIUtility.keyboardControl != 0) m_textFocused = true;
        // Enter triggers the typed jump whenever any control has keyboard focus, not only this
        // field, and the event is not consumed here.
        bool enter =
            (Event.current.type == EventType.KeyDown) &&
            (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter) &&
            (GUIUtility.keyboardControl != 0);
        if (GUI.Button(new Rect(rx + 136f, ty, 116f, 20f), "Go to typed") || enter)
        {
            GoToTyped();
        }

        // 16x16 grid (row 15 at the top, y=0 at the bottom)
        float gridOriginY = ry + 54f;
        float gx = m_mapsRect.x + pad;
        float gy = gridOriginY;
        for (int row = 0; row < 16; row++)
        {
            for (int col = 0; col < 16; col++)
            {
                // Rows are flipped so y=0 draws at the bottom: row 0 sits at offset 15*S, row 15
                // at offset 0; each cell is 2 px smaller than the pitch to leave a gap.
                Rect cell = new Rect(gx + col * S, gy + (15 - row) * S, S - 2f, S - 2f);
                bool current = (col == TargetX) && (row == TargetY);
                GUI.color = current ? Color.green : new Color(0.7f, 0.75f, 0.85f, 1f);
                if (GUI.Button(cell, ""))
                {
                    GoToDong(col, row);
                }
            }
        }
        // Reset the tint so the sliders below aren't drawn with the last cell's colour.
        GUI.color = Color.white;

        // Live terrain-quality sliders: LOD error + texture distance.
        float sy = gridOriginY + 16 * S + 8f;
        GUI.Label(new Rect(rx, sy, pw - 16f, 18f), "TERRAIN QUALITY");
        sy += 20f;
        GUI.Label(new Rect(rx, sy, 150f, 18f), "Mesh LOD err " + m_terrainPixelError.ToString("0"));
        float snewErr = GUI.HorizontalSlider(new Rect(rx + 150f, sy + 4f, pw - 16f - 150f, 14f), m_terrainPixelError, 0f, 50f);
        sy += 22f;
        GUI.Label(new Rect(rx, sy, 150f, 18f), "Texture dist " + ((int)m_terrainBasemapDist).ToString());
        float snewDist = GUI.HorizontalSlider(new Rect(rx + 150f, sy + 4f, pw - 16f - 150f, 14f), m_terrainBasemapDist, 64f, 4000f);
        // Only a real change sets m_terrainQualityDirty, so the terrain values aren't flagged on
        // every draw while the sliders sit still.
        if (snewErr != m_terrainPixelError || snewDist != m_terrainBasemapDist)
        {
            m_terrainPixelError = snewErr;
            m_terrainBasemapDist = snewDist;
            m_terrainQualityDirty = true;
        }

        // look sensitivity
        sy += 26f;
        GUI.Label(new Rect(rx, sy, 150f, 18f), "Look sens " + m_lookSpeedMul.ToString("0.0") + "x");
        // Unlike the terrain values, look sensitivity and fly speed are written straight back on
        // each draw, clamped by the slider ranges 0.3–4 and 10–300.
        m_lookSpeedMul = GUI.HorizontalSlider(new Rect(rx + 150f, sy + 4f, pw - 16f - 150f, 14f), m_lookSpeedMul, 0.3f, 4f);

        // fly/walk speed
        sy += 22f;
        GUI.Label(new Rect(rx, sy, 150f, 18f), "Fly speed " + ((int)m_moveSpeed).ToString());
        m_moveSpeed = GUI.HorizontalSlider(new Rect(rx + 150f, sy + 4f, pw - 16f - 150f, 14f), m_moveSpeed, 10f, 300f);

    }

    /// <summary>
    /// Two persistent path fields: every keystroke that changes a field is written to PlayerPrefs
    /// at once under that field's own key.
    /// </summary>
    private void DrawConfigPanel()
    {
        // Bundle path editor — persists per-user via PlayerPrefs
        if (!m_bundlePathLoaded)
        {
            // PlayerPrefs are read only on the first draw; after that the member fields hold the
            // values and changes flow only outward to PlayerPrefs.
            m_bundlePath = PlayerPrefs.GetString("ffMapBundlePath", "");
            m_serverColPath = PlayerPrefs.GetString("ffMapServerColPath", "");
            m_bundlePathLoaded = true;
        }
        float pw = 540f, ph = 214f;
        float x = NextPanelX(pw);
        m_configRect = new Rect(x, PanelTop(), pw, ph);
        GUI.color = new Color(0.1f, 0.12f, 0.16f, 0.97f);
        GUI.Box(m_configRect, "");
        GUI.color = Color.white;
        float cx = m_configRect.x + 10f;
        float cy = m_configRect.y + 6f;
        GUI.Label(new Rect(cx, cy, pw - 20f, 20f), "CONFIG   (saved automatically — type once)");
        cy += 26f;
        GUI.Label(new Rect(cx, cy, pw - 20f, 18f), "Bundle .txt path  (Save also writes <dong>.txt here for FFRShared)");
        cy += 20f;
        // Path fields are capped at 240 characters.
        string newPath = GUI.TextField(new Rect(cx, cy, pw - 20f, 22f), m_bundlePath, 240);
        if (newPath != m_bundlePath)
        {
            m_bundlePath = newPath;
            PlayerPrefs.SetString("ffMapBundlePath", m_bundlePath);
        }
        cy += 24f;
        GUI.color = new Color(1f, 1f, 1f, 0.55f);
        GUI.Label(new Rect(cx, cy, pw - 20f, 16f), "e.g.  C:/Unity/FFProject/Assets/Resources/FFRShared   (blank = json only)");
        GUI.color = Color.white;
        cy += 26f;
        GUI.Label(new Rect(cx, cy, pw - 20f, 18f), "Server col path  (Save writes <dong>.json oriented collision boxes here)");
        cy += 20f;
        string newColPath = GUI.TextField(new Rect(cx, cy, pw - 20f, 22f), m_serverColPath, 240);
        if (newColPath != m_serverColPath)
        {
            m_serverColPath = newColPath;
            PlayerPrefs.SetString("ffMapServerColPath", m_serverColPath);
        }
        cy += 24f;
        GUI.color = new Color(1f, 1f, 1f, 0.55f);
        GUI.Label(new Rect(cx, cy, pw - 20f, 16f), "e.g.  C:/Fusion/OpenFusion/tdata/collision   (blank = skip)");
        GUI.color = Color.white;
        // Focus is checked after both fields are drawn, so typing in either path field is recorded
        // in m_textFocused.
        if (GUIUtility.keyboardControl != 0) m_textFocused = true;
    }

    // Jump to a dong by (x,y) cell coords (0..15).
    private void GoToDong(int x, int y)
    {
        // Cells outside 0..15 on either axis are dropped with no feedback.
        if (x < 0 || y < 0 || x >= 16 || y >= 16) return;
        BeginEditing(x, y);
        // Echo the cell into the text field with only y zero-padded: (3,7) becomes "3_07" and
        // (12,15) becomes "12_15"; TryParseMap reads both back.
        m_mapInput = x + "_" + (y < 10 ? ("0" + y) : y.ToString());
    }

    private void GoToTyped()
    {
        int tx, ty;
        // An unparsable entry leaves the view where it is; the range check happens in GoToDong.
        if (MapEditorMode.TryParseMap(m_mapInput, out tx, out ty))
        {
            GoToDong(tx, ty);
        }
    }

    // Numeric-runs split so it accepts map_15_15, "15_15", "15 15", "map 15 15", etc.
    private static bool TryParseMap(string s, out int x, out int y)
    {
        // Each run of ASCII digits is collected and the first two become x and y; every other
        // character, '-' included, only separates runs. "map 3 12 b7" yields runs 3, 12, 7 and
        // returns (3,12), while "map_3" has a single run and returns false.
        x = 0; y = 0;
        if (string.IsNullOrEmpty(s)) return false;
        List<string> nums = new List<string>();
        System.Text.StringBuilder cur = new System.Text.StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c >= '0' && c <= '9') cur.Append(c);
            else if (cur.Length > 0) { nums.Add(cur.ToString()); cur = new System.Text.StringBuilder(); }
        }
        if (cur.Length > 0) nums.Add(cur.ToString());
        if (nums.Count < 2) return false;
        // Returns true without any range check; GoToDong rejects values outside 0..15.
        int.TryParse(nums[0], out x); int.TryParse(nums[1], out y);
        return true;
    }

    private void DrawSelectionPanel()
    {
        // --- selection panel ---
        float rx = NextPanelX(372f);
        // Anchored to the screen bottom: its top is at height-224 and it is 198 px tall, so it
        // ends 26 px above the bottom.
        m_selRect = new Rect(rx, Screen.height - 224, 372f, 198f);
        GUI.color = new Color(0.1f, 0.12f, 0.16f, 0.96f);
        GUI.Box(m_selRect, "");
        GUI.color = Color.white;

        // Index into m_npcSpawned; m_npcSpawnedTypes and m_npcSpawnedIds are read at the same
        // index. A value of -1 means the non-NPC controls are shown instead.
        int npcIdx0 = (m_npcMode && m_selected != null) ? m_npcSpawned.IndexOf(m_selected) : -1;

        // SELECTED header; in NPC mode also the NPC type-id field
        {
            string hdr;
            if (npcIdx0 >= 0)
            {
                hdr = "NPC " + NpcLabel(npcIdx0);
            }
            else
            {
                string sname = BestPropName(m_selected);
                // Long names are cut to 30 characters plus "..." so the header stays within its
                // width, which leaves 156 px free on the right.
                if (sname.Length > 30) sname = sname.Substring(0, 30) + "...";
                hdr = (m_selection.Count > 1) ? ("SELECTED:  " + sname + "  (+" + (m_selection.Count - 1) + " more)") : ("SELECTED:  " + sname);
            }
            GUI.Label(new Rect(m_selRect.x + 8f, m_selRect.y + 4f, m_selRect.width - 156f, 20f), hdr);
            if (npcIdx0 >= 0)
            {
                // Refill the type buffer only when the selection changes; refilling on every draw
                // would wipe what the user is typing.
                if (m_npcTypeFor != m_selected)
                {
                    m_npcTypeFor = m_selected;
                    m_npcTypeBuf = m_npcSpawnedTypes[npcIdx0].ToString();
                }
                GUI.Label(new Rect(m_selRect.x + m_selRect.width - 148f, m_selRect.y + 4f, kTestRun, 18f), "Type");
                m_npcTypeBuf = GUI.TextField(new Rect(m_selRect.x + m_selRect.width - 112f, m_selRect.y + 3f, 62f, 19f), m_npcTypeBuf, 6);
                Event e = Event.current;
                bool enter =
                    e.type == EventType.KeyDown &&
                    (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter || e.character == '\n' || e.character == '\r');
                int nt;
                // A type id must parse and be positive. Enter alone applies it only when it
                // differs from the current type, while the Set button always tries and shows a bad
                // id in the status line for 300 frames.
                bool okType = int.TryParse(m_npcTypeBuf.Trim(), out nt) && nt > 0;
                bool changed = okType && nt != m_npcSpawnedTypes[npcIdx0];
                if (GUI.Button(new Rect(m_selRect.x + m_selRect.width - 46f, m_selRect.y + 3f, 38f, 19f), "Set") || (enter && changed))
                {
                    if (okType) RespawnNpcAs(npcIdx0, nt);
                    else { m_saveStatus = "[npc] bad type id: " + m_npcTypeBuf; m_saveStatusFrames = 300; }
                    // Using the Enter event changes its type to Used, so the Apply-on-Enter check
                    // further down does not also fire on the same keypress.
                    if (enter) Event.current.Use();
                }
            }
        }

        // While a TextField has keyboard focus, don't RefillTrs (it would overwrite the typed
        // string every frame).
        bool selFieldFocused = GUIUtility.keyboardControl != 0;
        // Refill whenever the selection has changed, even while a field is focused, so a new
        // selection never shows the previous object's numbers.
        if (m_selected != m_trsSelected || !selFieldFocused) RefillTrs();
        if (selFieldFocused) m_textFocused = true;

        float bx = m_selRect.x + 8f, by = m_selRect.y + 24f;
        // The rows fill m_trsBuf slots 0–2, 3–5 and 6–8, the same layout RefillTrs and ApplyTrs
        // use.
        DrawTrsRow("Pos", bx, by,      0);
        DrawTrsRow("Rot", bx, by + 24, 3);
        DrawTrsRow("Scl", bx, by + 48, 6);
        // Apply also fires on Enter
        bool applyKeyT =
            (Event.current.type == EventType.KeyDown) &&
            (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter);
        // Enter applies too, unless an earlier handler in this pass already used the event.
        if (GUI.Button(new Rect(bx, m_selRect.y + 100, 60, 22), "Apply") || applyKeyT) ApplyTrs();

        // Action row: Delete + Clone + Deselect
        if (GUI.Button(new Rect(bx + 66, m_selRect.y + 100, 78, 22), "Delete")) DeleteSelected();
        if (GUI.Button(new Rect(bx + 148, m_selRect.y + 100, 78, 22), "Clone")) CloneSelected();
        if (GUI.Button(new Rect(bx + 230, m_selRect.y + 100, 86, 22), "Deselect")) ClearSelection();
        if (npcIdx0 >= 0)
        {
            // Effect overrides are keyed by the NPC's id, not by its list index or Transform.
            int npcId = m_npcSpawnedIds[npcIdx0];
            // Icon FX override — the effect id shown over this NPC; kept in
            // NpcContainer.EffectOverride and in the NPCs block.
            NpcMoveController nmc = m_selected.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
            if (m_npcFxFor != m_selected)
            {
                m_npcFxFor = m_selected;
                int cur;
                // The buffer is filled from an existing override first, else from the NPC table's
                // m_iEffect, else 0.
                if (!NpcContainer.EffectOverride.TryGetValue(npcId, out cur))
                    cur = (nmc != null && nmc.pTable != null) ? nmc.pTable.m_iEffect : 0;
                m_npcFxBuf = cur.ToString();
            }
            GUI.Label(new Rect(bx + 180f, m_selRect.y + 128f, 56f, 18f), "Icon FX");
            m_npcFxBuf = GUI.TextField(new Rect(bx + 236f, m_selRect.y + 127f, 46f, 19f), m_npcFxBuf, 5);
            Event fe = Event.current;
            bool fenter =
                fe.type == EventType.KeyDown &&
                (fe.keyCode == KeyCode.Return || fe.keyCode == KeyCode.KeypadEnter || fe.character == '\n' || fe.character == '\r');
            int fx;
            // Enter applies only a parsable value that differs from a stored override; with no
            // override yet, any parsable number qualifies.
            bool okfx = int.TryParse(m_npcFxBuf.Trim(), out fx) &&
                        !(NpcContainer.EffectOverride.ContainsKey(npcId) && NpcContainer.EffectOverride[npcId] == fx);
            if (GUI.Button(new Rect(bx + 286f, m_selRect.y + 127f, 34f, 19f), "Set") || (fenter && okfx))
            {
                if (fenter) Event.current.Use();
                int nv;
                // Negative ids are refused here even though the Enter check above lets them
                // through, so they end in the bad-FX status message.
                if (int.TryParse(m_npcFxBuf.Trim(), out nv) && nv >= 0)
                {
                    NpcContainer.EffectOverride[npcId] = nv;
                    // An exception from writing the NPCs block is ignored; the in-memory override
                    // above is already set either way.
                    try { if (m_npcJson != null) m_npcJson["NPCs"][npcId.ToString()]["iEffect"] = nv; } catch (Exception) { }
                    // rebuild the local game icon immediately
                    if (nmc != null)
                    {
                        // Destroy only takes effect at the end of the frame, so the reference is
                        // cleared right away so that later checks of pEffectGameIcon see no icon.
                        if (nmc.pEffectGameIcon != null) { UnityEngine.Object.Destroy(nmc.pEffectGameIcon); nmc.pEffectGameIcon = null; }
                        nmc.MakeGameIcon(nv);
                    }
                    m_saveStatus = "[npc] #" + npcId + " icon FX -> " + nv;
                    m_saveStatusFrames = 300;
                }
                else { m_saveStatus = "[npc] bad FX id: " + m_npcFxBuf; m_saveStatusFrames = 300; }
            }
        }
        // iShow = the NPC's in-game display flag (NPC mode only), written into the NPCs block.
        if (npcIdx0 >= 0)
        {
            // Show state is kept in two places: m_npcShow, keyed by the Transform, and the NPCs
            // block as iShow 1 or 0. After a change, the box colour and any visual kind recorded
            // in m_npcVisState are reapplied.
            bool curShow = NpcShown(m_selected);
            bool newShow = GUI.Toggle(new Rect(bx, m_selRect.y + 128f, 170f, kTestGravity), curShow, " Show (in game)");
            if (newShow != curShow)
            {
                m_npcShow[m_selected] = newShow;
                try { if (m_npcJson != null) m_npcJson["NPCs"][m_npcSpawnedIds[npcIdx0].ToString()]["iShow"] = newShow ? 1 : 0; }
                catch (Exception) { }
                ApplyNpcBoxColor(m_selected);
                int savedKind;
                if (m_npcVisState.TryGetValue(m_selected, out savedKind)) SetNpcActiveVisual(m_selected, savedKind);
                m_saveStatus = "[npc] #" + m_npcSpawnedIds[npcIdx0] + (newShow ? " shown" : " HIDDEN (in game)");
                m_saveStatusFrames = 300;
            }
        }
        // Non-NPC selection: Cast Shadow / Enable Collision / Show (in game)
        if (npcIdx0 < 0)
        {
            // Each toggle reads its current state from the selection and calls its setter only on
            // an actual flip, so a plain redraw never rewrites anything.
            bool curCast = SelectedCastsShadow();
            bool newCast = GUI.Toggle(new Rect(bx, m_selRect.y + 128f, 130f, kTestGravity), curCast, " Cast Shadow");
            if (newCast != curCast) SetCastShadowForSelection(newCast);
            bool curSolid = SelectedHasCollision();
            bool newSolid = GUI.Toggle(new Rect(bx, m_selRect.y + 150f, 160f, kTestGravity), curSolid, " Enable Collision");
            if (newSolid != curSolid) SetCollisionForSelection(newSolid);
            bool curShow = SelectedShown();
            bool newShow = GUI.Toggle(new Rect(bx, m_selRect.y + 172f, 170f, kTestGravity), curShow, " Show (in game)");
            if (newShow != curShow) SetShowForSelection(newShow);
        }

        // Group / Ungroup — row 2 second slot (width 166 so nothing exceeds the 372px panel)
        if (SelectedInGroup())
        {
            // Ungroup takes priority whenever the primary selection is in any group; otherwise
            // Group appears only when two or more objects are selected.
            if (GUI.Button(new Rect(bx + 150, m_selRect.y + 127, 166, kTestGravity), "Ungroup")) UngroupSelection();
        }
        else if (m_selection.Count >= 2)
        {
            if (GUI.Button(new Rect(bx + 150, m_selRect.y + 127, 166, kTestGravity), "Group (" + m_selection.Count + ")")) GroupSelection();
        }
    }

    /// <summary>
    /// Linear scan over every group; only m_selected is checked, not the rest of the selection.
    /// </summary>
    private bool SelectedInGroup()
    {
        if (m_selected == null) return false;
        for (int gi = 0; gi < m_groups.Count; gi++) if (m_groups[gi].Contains(m_selected)) return true;
        return false;
    }

    private void GroupSelection()
    {
        if (m_selection.Count < 2) return;
        // strip any selected objects out of their old groups, then form one group w/ all of them
        List<Transform> group = new List<Transform>();
        // Any existing group that holds a selected object is removed whole, so its unselected
        // members end up ungrouped too; nulls and duplicates are skipped.
        for (int i = 0; i < m_selection.Count; i++)
        {
            Transform t = m_selection[i];
            if (t == null) continue;
            for (int gi = m_groups.Count - 1; gi >= 0; gi--)
                if (m_groups[gi].Contains(t)) m_groups.RemoveAt(gi);
            if (!group.Contains(t)) group.Add(t);
        }
        if (group.Count < 2) return;
        m_groups.Add(group);
        UndoStep st = new UndoStep();
        st.group = group; st.groupAdd = false;   // undo removes this group
        PushUndo(st);
    }

    private void UngroupSelection()
    {
        if (m_selected == null) return;
        // Scans from the end and removes only the first group found that contains m_selected,
        // recording it so undo can add it back.
        for (int gi = m_groups.Count - 1; gi >= 0; gi--)
        {
            if (m_groups[gi].Contains(m_selected))
            {
                List<Transform> g = m_groups[gi];
                m_groups.RemoveAt(gi);
                UndoStep st = new UndoStep();
                st.group = g; st.groupAdd = true;   // undo re-adds it
                PushUndo(st);
                break;
            }
        }
    }

    /// <summary>
    /// True when t or any of its children (inactive ones included) has an Animation, or when any
    /// ancestor up to but not including the current dong root has one; if CurrentDongRoot returns
    /// null, the walk goes up to the scene root.
    /// </summary>
    private bool HasAnimationInvolved(Transform t)
    {
        if (t == null) return false;
        if (t.GetComponentsInChildren(typeof(Animation), true).Length != 0) return true;
        Transform stop = CurrentDongRoot();
        for (Transform c = t.parent; c != null && c != stop; c = c.parent)
            if (c.GetComponent(typeof(Animation)) != null) return true;
        return false;
    }

    private void DrawTrsRow(string label, float bx, float by, int baseIdx)
    {
        // Three 96 px fields, 4 px apart, after a 34 px label column; each field caps input at 12
        // characters.
        GUI.Label(new Rect(bx, by, 30, 20), label);
        float fw = 96f;
        for (int i = 0; i < 3; i++)
            m_trsBuf[baseIdx + i] = GUI.TextField(new Rect(bx + 34 + i * (fw + 4f), by, fw, 20), m_trsBuf[baseIdx + i], 12);
    }

    private void RefillTrs()
    {
        // Record which object the buffers came from first, so the changed-selection check in
        // DrawSelectionPanel stops forcing refills; with nothing selected, the buffers keep their
        // old text.
        m_trsSelected = m_selected;
        if (m_selected == null) return;
        Vector3 p = m_selected.localPosition;
        // Unity returns localEulerAngles normalised to 0..360, so a typed -90 shows as 270 after a
        // refill.
        Vector3 r = m_selected.localEulerAngles;
        Vector3 s = m_selected.localScale;
        m_trsBuf[0] = F(p.x); m_trsBuf[1] = F(p.y); m_trsBuf[2] = F(p.z);
        m_trsBuf[3] = F(r.x); m_trsBuf[4] = F(r.y); m_trsBuf[5] = F(r.z);
        m_trsBuf[6] = F(s.x); m_trsBuf[7] = F(s.y); m_trsBuf[8] = F(s.z);
    }

    private void ApplyTrs()
    {
        if (m_selected == null) return;
        Vector3 p = m_selected.localPosition;
        Vector3 r = m_selected.localEulerAngles;
        Vector3 s = m_selected.localScale;
        // Each field falls back to the transform's current component when it doesn't parse, so a
        // blank or "abc" field leaves that axis unchanged.
        p = new Vector3(ParseOr(m_trsBuf[0], p.x), ParseOr(m_trsBuf[1], p.y), ParseOr(m_trsBuf[2], p.z));
        r = new Vector3(ParseOr(m_trsBuf[3], r.x), ParseOr(m_trsBuf[4], r.y), ParseOr(m_trsBuf[5], r.z));
        s = new Vector3(ParseOr(m_trsBuf[6], s.x), ParseOr(m_trsBuf[7], s.y), ParseOr(m_trsBuf[8], s.z));
        // World position is captured before any change for ShadowAfterMove. The undo snapshot of
        // the whole selection is pushed before the assignments, so undo restores the pre-edit
        // values.
        Vector3 oldPos = m_selected.position;
        PushUndoTransforms(m_selection);
        m_selected.localPosition = p;
        m_selected.localEulerAngles = r;
        m_selected.localScale = s;
        MarkEdited(m_selected);
        LockPoseNow(m_selected);
        RetargetMovedNpcControllers();
        ShadowAfterMove(m_selected, oldPos);
        RecomputeSelectionBounds();
        // clear keyboard focus out of the TRS fields so the buffers refill from the transform
        GUIUtility.keyboardControl = 0;
        // With keyboard focus dropped, the buffers refill now and on later draws, showing the
        // values the transform actually holds.
        RefillTrs();
    }

    private static float ParseOr(string s, float fallback)
    {
        float f;
        // Invariant culture makes '.' the decimal point on every locale; NumberStyles.Float also
        // accepts a sign, an exponent and surrounding whitespace, but not thousands separators.
        // Null or unparsable text returns the fallback.
        if (s != null && float.TryParse(s.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) return f;
        return fallback;
    }
}
