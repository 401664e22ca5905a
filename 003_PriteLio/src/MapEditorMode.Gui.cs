using UnityEngine;

public partial class MapEditorMode : CnBehaviour
{
    public override void OnGUI()
    {
        // Child counts and the heavy diagnostics are refreshed once every 30 frames, not on every
        // OnGUI call; a negative m_diagFrame forces the first refresh. OnGUI runs several times
        // per frame, one call per event.
        if (Time.frameCount - m_diagFrame >= 30 || m_diagFrame < 0)
        {
            m_diagFrame = Time.frameCount;
            Transform curRoot = CurrentDongRoot();
            // -1 means no current root, which the status text below treats the same as 0: still
            // streaming.
            m_diagDongKids = curRoot != null ? curRoot.childCount : -1;
            if (m_showDiag)
            {
                RefreshHeavyDiag();
            }
        }

        // The state is read from the cached count, so it can lag behind the real child count by up
        // to 30 frames.
        string loadState = m_diagDongKids > 0 ? "LOADED" : "streaming...";
        string dongPrefix = DongLoader.GetPrefix(TargetX, TargetY);

        // v6: reset the text-field guard; any focused KeyControl sets it back
        // to true during this frame's Box() calls, so H/M/etc. typing in the
        // Props search box does not trigger editor hotkeys.
        m_textFocused = false;

        DrawToolbar(dongPrefix, loadState);

        // ---- flash save status (top-BELOW the toolbar so it isn't covered) ----
        if (m_saveStatusFrames > 0 && m_saveStatus.Length > 0)
        {
            m_saveStatusFrames--;
            bool empty = m_saveStatus.IndexOf("EMPTY") >= 0;
            Rect banner = new Rect(Screen.width * 0.5f - 360, PanelTop(), 720, 24);
            GUI.color = empty ? new Color(0.5f, 0.1f, 0.1f, 0.92f) : new Color(0.1f, 0.3f, 0.12f, 0.92f);
            GUI.Box(banner, "");
            GUI.color = Color.white;
            GUI.Label(new Rect(banner.x + 8, banner.y + 3, banner.width - 16, 18), m_saveStatus);
        }
        // second banner line (backup/ftp detail)
        if (m_saveStatus2Frames > 0 && m_saveStatus2.Length > 0)
        {
            m_saveStatus2Frames--;
            Rect banner2 = new Rect(Screen.width * 0.5f - 360, 60, 720, 24);
            GUI.color = new Color(0.12f, 0.18f, 0.35f, 0.92f);
            GUI.Box(banner2, "");
            GUI.color = Color.white;
            GUI.Label(new Rect(banner2.x + 8, banner2.y + 3, banner2.width - 16, 18), m_saveStatus2);
        }

        // ---- NPC streaming diagnostic overlay (under the toolbar) ----
        if (m_npcMode)
        {
            // NPC counts are recomputed at most twice per second of real time, so they keep
            // updating while time is paused or scaled. The counters are zeroed first because they
            // are rebuilt from scratch each time.
            if (Time.realtimeSinceStartup >= m_npcDiagNext)
            {
                m_npcDiagNext = Time.realtimeSinceStartup + 0.5f;
                m_npcDiagLoaded = 0;
                m_npcDiagVis = 0;
                for (int di = 0; di < m_npcSpawned.Count; di++)
                {
                    Transform nd0 = m_npcSpawned[di];
                    // Spawned entries can be destroyed while still listed; Unity's overloaded ==
                    // treats a destroyed Transform as null, so those are skipped.
                    if (nd0 == null) continue;
                    NpcMoveController m = nd0.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                    if (m != null && m.bLoadComplete) m_npcDiagLoaded++;
                    // Mirror v143's implicit draw-visibility: eState < 2.
                    int diSt;
                    // An NPC with no recorded visibility state is not counted as on screen.
                    if (m_npcVisState.TryGetValue(nd0, out diSt) && diSt < 2) m_npcDiagVis++;
                }
            }
            string nline = "[NPC] " + m_npcStatus
                + " | json=" + (m_npcJson != null ? "ok" : (m_npcWww != null ? ((int)(m_npcWww.progress * 100f)) + "%" : "-"))
                + " ffr=" + (NpcBundleReady("FFRShared.resourceFile") ? "ok" : "dl")
                + " td=" + (NpcBundleReady("TableData.resourceFile") ? "ok" : "dl")
                + " spawned=" + m_npcSpawned.Count + " loaded=" + m_npcDiagLoaded + " onscreen=" + m_npcDiagVis
                + m_npcShadowDiag;
            Rect nbar = new Rect(Screen.width * 0.5f - 470, 86, 940, 22);
            GUI.color = new Color(0.1f, 0.25f, 0.14f, 0.94f);
            GUI.Box(nbar, "");
            GUI.color = Color.white;
            GUI.Label(new Rect(nbar.x + 8, nbar.y + 3, nbar.width - 16, 18), nline);

            // v205: blob-shadow root-cause line for the selection.
            if (m_selected != null && m_npcSpawned.Contains(m_selected))
            {
                string sline;
                Transform bs = m_selected.Find("shadow");
                if (bs == null) sline = "blob: NO 'shadow' child";
                else
                {
                    ActorShadowCaster bc = bs.GetComponent(typeof(ActorShadowCaster)) as ActorShadowCaster;
                    if (bc == null) sline = "blob: GO ok, NO ActorShadowCaster";
                    else
                    {
                        Renderer r = bs.renderer;
                        MeshFilter mf = bs.GetComponent(typeof(MeshFilter)) as MeshFilter;
                        RaycastHit sh;
                        // The probe starts 1 unit above the pivot so a pivot that sits exactly on
                        // the ground still hits it, and it is capped at the caster's own
                        // maxDistance.
                        bool hitG = Physics.Raycast(m_selected.position + Vector3.up * 1f, Vector3.down, out sh, bc.maxDistance);
                        sline = "blob: act=" + bs.gameObject.active
                             + " en=" + bc.enabled + " auto=" + bc.bAutoUpdate
                             + " ren=" + (r != null && r.enabled)
                             + " shader=" + (r != null && r.sharedMaterial != null ? r.sharedMaterial.shader.name : "null")
                             + " verts=" + (mf != null && mf.sharedMesh != null ? mf.sharedMesh.vertexCount.ToString() : "null")
                             + " ray(" + bc.maxDistance + "u)=" + (hitG ? "hit " + sh.collider.GetType().Name : "MISS")
                             + " camDist=" + (int)Vector3.Distance(m_selected.position, m_cam.transform.position)
                             + " Cam.main=" + (Camera.main == null ? "NULL" : (Camera.main == m_cam ? "editor" : Camera.main.name));
                        // alternative-plan probe: does a plain MetaDeco game quad exist?
                        GameObject bx0;
                        // The extra box detail is added only when a box entry exists and its
                        // object is still alive.
                        if (m_npcBox.TryGetValue(m_selected, out bx0) && bx0 != null)
                        {
                            Renderer bxr = bx0.GetComponent(typeof(Renderer)) as Renderer;
                            if (bxr != null && bxr.sharedMaterial != null)
                                sline += " box=" + bxr.sharedMaterial.shader.name + "/a" + bxr.sharedMaterial.color.a.ToString("0.00");
                        }
                    }
                }
                Rect sbar = new Rect(nbar.x, nbar.y + 24, nbar.width, 22);
                GUI.color = new Color(0.1f, 0.18f, 0.28f, 0.94f);
                GUI.Box(sbar, "");
                GUI.color = Color.white;
                GUI.Label(new Rect(sbar.x + 8, sbar.y + 3, sbar.width - 16, 18), sline);
            }
        }

        // ---- side panels: Props left, tools right (v11 keeps them side by side) ----
        if (m_explorerOpen) DrawExplorerPanel(); else m_explorerRect = new Rect(0, 0, 0, 0);
        if (m_paletteOpen)  DrawPalettePanel(); else m_paletteRect = new Rect(0, 0, 0, 0);
        if (m_showDiag)     DrawDiag();

        // panels always stack from one edge; the props (left) panel pushes
        // the later ones to the right so the two can never overlap
        m_panelFlowX = m_explorerOpen ? (m_explorerRect.width + 12) : 8;
        if (m_showGrid)   DrawMapsPanel(); else m_mapsRect = new Rect(0, 0, 0, 0);
        if (m_showConfig) DrawConfigPanel(); else m_configRect = new Rect(0, 0, 0, 0);
        if (m_showEnv)    DrawEnvironmentPanel(); else m_envRect = new Rect(0, 0, 0, 0);

        if (m_terrainMode)
        {
            DrawBrushPanel();
        }
        else
        {
            m_brushRect = new Rect(0, 0, 0, 0);
        }
        // The selection panel and the brush panel never show together: terrain mode hides the
        // selection panel.
        if (!m_terrainMode && m_selected != null)
        {
            DrawSelectionPanel();
        }
        else
        {
            m_selRect = new Rect(0, 0, 0, 0);
        }

        // palette-item drag: OnDrag already moved the item (cheap, no physics);
        // here we only settle the DROP under the mouse
        HandlePaletteDrag();

        // click/typing focus cleanup: the toolbar map-name field (and any other
        // TextField) stays focused after use, so M/H/etc. kept leaking into the
        // editor and nudging objects. A real viewport click elsewhere drops it.
        // Runs mid-OnGUI so it precedes the next DrawCursor in this same pass.
        Event focusEvt = Event.current;
        if (focusEvt != null && focusEvt.type == EventType.MouseDown)
        {
            // GUI mouse y is flipped back to bottom-up screen space here because MouseOverUI is
            // fed Input.mousePosition-style coordinates elsewhere.
            Vector3 fm = new Vector3(focusEvt.mousePosition.x, Screen.height - focusEvt.mousePosition.y, 0);
            if (!MouseOverUI(fm))
            {
                // Clearing keyboardControl drops the caret from whatever TextField still holds it;
                // m_textFocused is reset as well so hotkeys work again in this same pass.
                GUIUtility.keyboardControl = 0;
                m_textFocused = false;
            }
        }

        // GUI.color is global IMGUI state, so it is restored to white for whatever draws after
        // this pass.
        GUI.color = Color.white;
    }
    // terrain brush settings (mine / paint) — small panel under the editor stack
    private void DrawBrushPanel()
    {
        float bpx = NextPanelX(326);
        // An explicit brush terrain wins; otherwise the grass tool reads the grass terrain and
        // every other tool reads the layer terrain.
        Terrain lt = m_brushTerrain != null ? m_brushTerrain : (m_terrainTool == 3 ? m_grassTerrain : m_layerTerrain);
        string[] lnames = null;
        if (m_terrainTool == 1) { EnsureLayerNames(lt); lnames = m_layerNames; }
        else if (m_terrainTool == 3) { EnsureGrassLayers(lt); lnames = m_grassNames; }
        // v198: dynamic height so the swap button + LMbright slider fit
        int lrows = (lnames != null && lnames.Length > 0) ? LayerRows(lnames.Length) : 1;
        // The height starts at 166 and grows per tool: 22 for Curb, 22 for Heal, 66 for Paint,
        // another 22 when paint layer 4 or above shows the swap row, and 22 for each layer row
        // past the first. Example: Paint with 8 layers and layer 5 selected gives 166 + 66 + 22 +
        // 22 = 276.
        float bph = 166f + (m_terrainTool == 2 ? 22 : 0) + (m_terrainTool == 4 ? 22 : 0) + (m_terrainTool == 1 ? 66 : 0) + ((m_terrainTool == 1 && m_paintLayer >= 4) ? 22 : 0) + (lrows - 1) * 22;
        // The panel is anchored to the bottom edge with a 26-pixel margin, so a taller panel grows
        // upward.
        m_brushRect = new Rect(bpx, Screen.height - bph - 26, 326, bph);
        GUI.color = new Color(0.1f, 0.12f, 0.16f, 0.96f);
        GUI.Box(m_brushRect, "");
        GUI.color = Color.white;

        float bx = m_brushRect.x + 8;
        float by = m_brushRect.y + 4;
        string[] toolNames = new string[] { "Sculpt", "Paint", "Curb", "Grass", "Heal" };
        // Five equal buttons share the inner width with 2-pixel gaps: (326 - 16 - 8) / 5 = 60.4
        // each.
        float tw = (m_brushRect.width - 16 - (toolNames.Length - 1) * 2) / toolNames.Length;
        for (int i = 0; i < toolNames.Length; i++)
        {
            GUI.color = (m_terrainTool == i) ? Color.cyan : Color.white;
            if (GUI.Button(new Rect(bx + i * (tw + 2), by, tw, 20), toolNames[i]))
            {
                m_terrainTool = i;
            }
        }
        GUI.color = Color.white;
        by += 26;
        GUI.Label(new Rect(bx, by, 60, 18), "Size " + (int)m_brushSize);
        // Brush size stays in 1..160 and power in 4..200. The labels show truncated integers.
        m_brushSize = GUI.HorizontalSlider(new Rect(bx + 64, by + 4, 236, 14), m_brushSize, 1f, 160f);
        by += 20;
        GUI.Label(new Rect(bx, by, 60, 18), "Power " + (int)m_brushStrength);
        m_brushStrength = GUI.HorizontalSlider(new Rect(bx + 64, by + 4, 236, 14), m_brushStrength, 4f, 200f);
        by += 22;

        // shape row (shared by sculpt/paint) — Circle / Square
        GUI.Label(new Rect(bx, by, 50, 18), "Shape");
        GUI.color = (m_brushShape == 0) ? Color.green : Color.white;
        if (GUI.Button(new Rect(bx + 52, by, 124, 20), "Circle")) m_brushShape = 0;
        GUI.color = (m_brushShape == 1) ? Color.green : Color.white;
        if (GUI.Button(new Rect(bx + 180, by, 124, 20), "Square")) m_brushShape = 1;
        GUI.color = Color.white;
        by += 24;

        if (m_terrainTool == 0)
        {
            string[] mn = new string[] { "Raise", "Lower", "Smooth", "Flatten" };
            for (int i = 0; i < 4; i++)
            {
                GUI.color = (m_brushType == i) ? Color.green : Color.white;
                if (GUI.Button(new Rect(bx + i * 76, by, 72, 20), mn[i]))
                {
                    m_brushType = i;
                }
            }
            GUI.color = Color.white;
        }
        else if (m_terrainTool == 1)
        {
            if (lnames != null && lnames.Length > 0)
            {
                m_paintLayer = DrawLayerButtons(bx, by, lnames, m_paintLayer, true);
            }
            else
            {
                GUI.Label(new Rect(bx, by, 310, 18), "(hover terrain to load layers)");
            }
            by += lrows * 22;
            GUI.color = m_paintGrid ? Color.green : Color.white;
            if (GUI.Button(new Rect(bx, by, 74, 20), "Grid (G)")) m_paintGrid = !m_paintGrid;
            GUI.color = Color.white;
            GUI.Label(new Rect(bx + 80, by + 2, 100, 18), "Cell");
            int[] gs = new int[] { 1, 2, 4, 8, 15 };
            for (int gi = 0; gi < gs.Length; gi++)
            {
                // The grid step is compared after rounding, so a float step near a preset still
                // highlights that preset.
                GUI.color = (Mathf.RoundToInt(m_gridStep) == gs[gi]) ? Color.green : Color.white;
                if (GUI.Button(new Rect(bx + 114 + gi * 39, by, 36, 20), gs[gi].ToString())) m_gridStep = gs[gi];
            }
            GUI.color = Color.white;
            by += 22;
            // v167: LOCAL lightmap-brightness compensation — sliding this makes
            // repainted ground MATCH the surrounding terrain's lighting (fix for
            // "patches get dark when baseline-normalized") without changing how
            // the patched layout is saved.
            float curLM = LmMul(lt);
            GUI.Label(new Rect(bx, by + 2, 110, 18), "LM bright " + curLM.ToString("0.00"));
            float newLM = GUI.HorizontalSlider(new Rect(bx + 114, by + 6, 190, 14), curLM, 0.6f, 1.4f);
            // The change threshold keeps slider float jitter from marking the terrain dirty on
            // every repaint. Nothing is stored while no terrain is resolved.
            if (lt != null && Mathf.Abs(newLM - curLM) > 0.0001f) { m_lmMul[lt] = newLM; m_lmMulDirty = lt; m_lmMulDirtyAt = Time.realtimeSinceStartup; }
            by += 22;
            if (GUI.Button(new Rect(bx, by, 150, 20), "Fix Weights (sum=1)"))
            {
                // Without a terrain, the save banner is reused to show the hint for 120 frames.
                if (lt != null) NormalizeSplats(lt); else { m_saveStatus = "[gridpaint-v198] hover the terrain first"; m_saveStatusFrames = 120; }
            }
            // v196: AUTO-CLEAN — any bright lightmap texel the paint leaves
            // behind is patched toward the local texture lighting
            // (SetAlphamaps re-UVs the LM). Kills the bright/fluffy spots.
            m_lmClean = GUI.Toggle(new Rect(bx + 160, by + 1, 146, 20), m_lmClean, " Auto LM clean");
            // v198: the lit LM comes from the DARK grass terrarium layer, so an
            // authored bright layer is invisible (washed into the spots). Button
            // is SWAP only — move that absent layer's look into this bright slot.
            if (m_paintLayer >= 4)
            {
                by += 22;
                GUI.color = new Color(1f, 0.85f, 0.4f);
                if (GUI.Button(new Rect(bx, by, 306, 20), "Bright swap: L" + m_paintLayer + " koyu render'da — parlak gruba taşı"))
                {
                    if (lt != null) SwapLayers(lt, m_paintLayer); else { m_saveStatus = "[gridpaint-v198] hover the terrain first"; m_saveStatusFrames = 120; }
                }
                GUI.color = Color.white;
            }
        }
        else if (m_terrainTool == 2)
        {
            GUI.Label(new Rect(bx, by, 90, 18), "Lip " + m_curbHeight.ToString("0.0"));
            m_curbHeight = GUI.HorizontalSlider(new Rect(bx + 70, by + 8, 232, 14), m_curbHeight, 0.5f, 12f);
        }
        else if (m_terrainTool == 3)
        {
            // grass terrarium: pick the base grass layer to paint grass blades onto
            if (lnames != null && lnames.Length > 0)
            {
                m_grassLayer = DrawLayerButtons(bx, by, lnames, m_grassLayer);
            }
            else
            {
                GUI.Label(new Rect(bx, by, 314, 18), "(hover terrain — no grass layers found)");
            }
        }
        else
        {
            // shadow brush: paint over shaded ground to make it sunlit, or hold Shift to restore
            GUI.color = new Color(1f, 0.95f, 0.6f, 1f);
            GUI.Label(new Rect(bx, by, m_brushRect.width - 16, 18), "Paint over shadowed ground to erase the shade.");
            GUI.color = new Color(1f, 1f, 1f, 0.7f);
            GUI.Label(new Rect(bx, by + 18, m_brushRect.width - 16, 18), "Shift = restore original shadow.  Size sets radius.");
            GUI.color = Color.white;
        }
    }
    // rows a layer picker needs: the buttons wrap at 6/row (mirrors DrawLayerButtons)
    private int LayerRows(int n)
    {
        int per = 6;
        // Example: 8 layers at 6 per row gives ceil(8/6) = 2 rows. This must stay in step with
        // 'per' in DrawLayerButtons, or the panel height will not match the buttons.
        return Mathf.CeilToInt(n / (float)per);
    }

    private int DrawLayerButtons(float bx, float by, string[] names, int sel)
    {
        return DrawLayerButtons(bx, by, names, sel, false);
    }
    private int DrawLayerButtons(float bx, float by, string[] names, int sel, bool starFirst4)
    {
        int per = 6;
        int n = names.Length;
        // With fewer names than 6 the buttons widen to fill the row. The lower limit of 1 keeps an
        // empty array from dividing by zero.
        if (per > n) per = n;
        if (per < 1) per = 1;
        // Buttons split 310 pixels with a 4-pixel gap. Example: 6 per row gives 310/6 - 4 ≈ 47.7
        // wide.
        float w = 310f / per - 4f;
        for (int i = 0; i < n; i++)
        {
            int row = i / per;
            int col = i % per;
            Rect r = new Rect(bx + col * (w + 4), by + row * 22, w, 20);
            // v167: "*" marks the first 4 = the terrarium's actual GROUND. v198:
            // that's decoration NOSE only — the lit terrain mesh never sees the
            // layers, its 2048 LM comes from the DARK grass terrarium layer baked
            // in Unity. So they export but don't repaint what you see.
            string nm = (starFirst4 && i < 4) ? ("*" + names[i]) : names[i];
            // v170/v172: live ALBEDO swatch + name ON each button
            // v180: DIAG — no theme tint on ground swatches
            GUI.color = (sel == i) ? Color.green : Color.white;
            // Swatch mode draws an empty button and then paints the texture and the label on top,
            // so the button still takes the click.
            if (GUI.Button(r, starFirst4 ? "" : nm)) sel = i;
            if (starFirst4)
            {
                // A swatch is drawn only when there is a texture at the same index; otherwise only
                // the labels show.
                if (m_layerTexes != null && i < m_layerTexes.Length && m_layerTexes[i] != null)
                {
                    // v182: ground-paint swatches TINTED + lit so they read as the
                    // lit ground repainted (the vivid-flat raw albedo looks nothing
                    // like the terrain it paints over). Tint selected swatches so
                    // the active paint layer is still obvious.
                    GUI.color = (sel == i) ? new Color(0.6f, 1f, 0.6f, 1f) : Color.white;
                    GUI.DrawTexture(new Rect(r.x + 1, r.y + 1, r.width - 2, r.height - 2), m_layerTexes[i], ScaleMode.ScaleAndCrop);
                }
                // v184: TWO labels so the name reads on EVERY layer — a DARK 1px
                // outline (+-1 offsets) under a coloured fill. Layer palettes are:
                // L3 black->gold, L4 purple->sky, L5 checker_cave (noisy high-
                // contrast, where the old single green label + blur vanished),
                // L7 asphalt, L8 leaf. Only 5 was unreadable pre-v184.
                GUI.color = Color.black;
                GUI.Label(new Rect(r.x + 4, r.y + 3, r.width - 4, 16), nm);               // dark outline, down-right
                GUI.color = (sel == i) ? Color.green : Color.white;                       // fill: green = active
                GUI.Label(new Rect(r.x + 3, r.y + 2, r.width - 4, 16), nm);
            }
        }
        GUI.color = Color.white;
        return sel;
    }

    // ------------------------------------------------------------------
    // palette drag: OnDrag moves the item instantly; this settles the DROP —
    // colliders only (terrain + island meshes): no AlphaRegion probing, no
    // editor-camera submit flood
    // ------------------------------------------------------------------
    private void HandlePaletteDrag()
    {
        if (!m_palDragging)
        {
            // The ghost is cleared when no drag is active, so a stale marker is never shown after
            // a drop.
            m_dragGhostValid = false;
            return;
        }
        // Input.mousePosition counts y from the bottom while GUI rects count from the top, so y is
        // flipped before placing the hint label next to the cursor.
        Vector2 mp = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        GUI.color = new Color(1f, 1f, 0.6f, 1f);
        GUI.Label(new Rect(mp.x + 14, mp.y - 8, 220, 20), "+ drop to place");
        GUI.color = Color.white;

        // ---- DROP GHOST: real terrain raycast every frame while dragging, so
        // you see exactly where the prop lands BEFORE releasing. Now the prop
        // FOLLOWS the cursor's terrain intersection every frame (delta presented
        // to OnDrag) — so this marker tracks the cursor exactly. Catalog drags
        // have no model yet: marker only. ----
        if (Event.current.type == EventType.Repaint && m_cam != null)
        {
            Vector3 pm = Input.mousePosition;
            if (!MouseOverUI(pm))
            {
                Ray gray = m_cam.ScreenPointToRay(pm);
                // PER-AXIS: island meshes (not all colliders) + distance, the
                // same pick the drop uses, so the ghost is EXACTLY where the
                // prop settles. When both an island and a collider are hit,
                // the nearer of the two wins.
                Vector3 islHit;
                bool islOk = RaycastSceneForDrop(gray, out islHit);
                RaycastHit terr;
                bool terrOk = Physics.Raycast(gray, out terr, 100000f);
                Vector3 gp;
                // The two hit distances are compared as squared lengths, which avoids a square
                // root and gives the same order.
                if (islOk && terrOk)
                    gp = (islHit - gray.origin).sqrMagnitude <= (terr.point - gray.origin).sqrMagnitude
                        ? islHit : terr.point;
                else if (islOk) gp = islHit;
                else if (terrOk) gp = terr.point;
                else gp = gray.origin + gray.direction * 100f;
                m_dragGhostPoint = gp;
                m_dragGhostValid = true;
                // delta so sel.pos + delta = where the cursor's terrain point is.
                // ANCHOR = the prop's LOWEST POINT (vertical canter-sized min.y),
                // not its bounds-centre — so a tall/irregular prop's BOTTOM lands
                // on the terrain crosshair, not its middle (was off a little).
                Bounds gb;
                if (m_palDragSrc != null && CombinedBounds(m_palDragSrc, out gb))
                {
                    // The anchor is the bounds' bottom centre. Example: bounds centred at (5,3,5)
                    // with min.y 1 and a hit at (10,0,10) give a delta of (5,-1,5).
                    m_dragGhostDelta = gp - new Vector3(gb.center.x, gb.min.y, gb.center.z);
                }
                else
                {
                    m_dragGhostDelta = Vector3.zero;
                }
            }
            else
            {
                m_dragGhostValid = false;
            }
        }

        if (Event.current.type == EventType.MouseUp) // mouse released
        {
            // The drag ends on any mouse-up, even over UI, and all three sources are cleared, so a
            // drop over a panel just cancels it.
            m_palDragging = false;
            Vector3 mp2 = Input.mousePosition;
            // Only one placement runs. A catalog asset comes first, then a piece group, then a
            // single source object.
            if (m_palDragAsset != null && !MouseOverUI(mp2))
            {
                PlaceCatalogProp(m_palDragAsset, mp2);
            }
            else if (m_palDragPieces != null && m_palDragPieces.Count > 0 && !MouseOverUI(mp2))
            {
                PlacePaletteGroup(m_palDragPieces, mp2);
            }
            else if (m_palDragSrc != null && !MouseOverUI(mp2))
            {
                PlacePaletteAt(m_palDragSrc, mp2);
            }
            m_palDragSrc = null;
            m_palDragPieces = null;
            m_palDragAsset = null;
        }
    }

    // ------------------------------------------------------------------
    // left panel: every object in the LOADED map dongs (world root excluded)
    // ------------------------------------------------------------------
    private void DrawExplorerPanel()
    {
        if (!m_propListBuilt) BuildPropList();

        float px = 0;
        float w = 234;
        m_explorerRect = new Rect(px, PanelTop(), w, Screen.height - PanelTop() - 26);
        GUI.color = new Color(0.1f, 0.12f, 0.16f, 0.96f);
        GUI.Box(m_explorerRect, "");
        GUI.color = Color.white;

        GUI.Label(new Rect(px + 8, m_explorerRect.y + 5, w - 80, 18), "PROPS  (" + m_propList.Count + ")");
        // The list is cached and rebuilt only the first time or when Refresh is pressed, so
        // objects that load later appear only after a refresh.
        if (GUI.Button(new Rect(px + w - 66, m_explorerRect.y + 4, 60, 18), "Refresh")) BuildPropList();

        // The search text is limited to 24 characters.
        m_propSearch = GUI.TextField(new Rect(px + 8, m_explorerRect.y + 25, w - 70, 18), m_propSearch, 24);
        if (GUI.Button(new Rect(px + w - 56, m_explorerRect.y + 25, 50, 18), "Clear"))
        {
            m_propSearch = ""; GUIUtility.keyboardControl = 0;
        }
        // v6: keyboard focus (caret) means the user is typing — editor hotkeys
        // below must stand down so 'h' in the search box doesn't TerrarianHide.
        if (GUIUtility.keyboardControl != 0) m_textFocused = true;

        string[] filters = new string[] { "All", "Props", "FX", "Sight", "NPCs" };
        float fbw = (w - 16) / 5.0f;
        for (int i = 0; i < 5; i++)
        {
            GUI.color = (m_propFilter == i) ? Color.cyan : Color.white;
            if (GUI.Button(new Rect(px + 8 + i * fbw, m_explorerRect.y + 46, fbw - 2, 18), filters[i]))
            {
                m_propFilter = i;
            }
        }
        GUI.color = Color.white;
        // NPC filter swaps the props body for the NPC browser/spawn UI
        if (m_propFilter == 4) { DrawNpcExplorer(w); return; }

        // sight extras live on the Sight tab only
        float listTop = m_explorerRect.y + 90;
        if (m_propFilter == 3)
        {
            GUI.Label(new Rect(px + 8, m_explorerRect.y + 88, 70, 18), "Range " + (int)m_sightRange);
            m_sightRange = GUI.HorizontalSlider(new Rect(px + 80, m_explorerRect.y + 93, w - 90, 18), m_sightRange, 5f, 400f);
            GUI.Label(new Rect(px + 8, m_explorerRect.y + 108, 70, 18), "Cone " + (int)(m_sightCone * 100) + "%");
            m_sightCone = GUI.HorizontalSlider(new Rect(px + 80, m_explorerRect.y + 113, w - 90, 18), m_sightCone, 0.10f, 1.00f);
            listTop = m_explorerRect.y + 132;
        }

        // build the filtered view: distance always, plus a camera frustum cone
        // on the Sight tab (the game's actual AI view: range + ±hfov)
        Camera sc = m_cam != null ? m_cam : Camera.main;
        m_propFiltered.Clear();
        string sf = m_propSearch != null ? m_propSearch.ToLower().Trim() : "";
        for (int i = 0; i < m_propList.Count; i++)
        {
            // The FX, centre and label lists are indexed in parallel with m_propList. The bounds
            // checks fall back to "not FX" and to the transform position when a list is shorter.
            bool isFx = (i < m_propIsFx.Count && m_propIsFx[i]);
            if (m_propFilter == 1 && isFx) continue;          // Props = no fx
            if (m_propFilter == 2 && !isFx) continue;         // FX only
            if (m_propFilter == 3)
            {
                if (sc == null) continue;                      // no camera: range filter is undefined
                Vector3 pc = i < m_propCenter.Count ? m_propCenter[i] : m_propList[i].position;
                Vector3 vp = sc.WorldToViewportPoint(pc);
                // Viewport z is the distance along the camera's forward axis. Points behind the
                // camera or farther than the range are dropped.
                if (vp.z <= 0f || vp.z > m_sightRange) continue;
                // Example: a cone of 0.6 leaves a 0.2 margin on each side, so only the central 60%
                // of the view on each axis passes.
                float margin = (1f - m_sightCone) * 0.5f;
                if (vp.x < margin || vp.x > 1f - margin || vp.y < margin || vp.y > 1f - margin) continue;
            }
            // Matching is a case-insensitive substring test on the trimmed query. Rows with a null
            // label are hidden while a query is set.
            if (sf.Length > 0 && (m_propLabels[i] == null || m_propLabels[i].ToLower().IndexOf(sf) < 0)) continue;
            m_propFiltered.Add(i);
        }

        if (GUI.Button(new Rect(px + 8, m_explorerRect.y + 66, w - 16, 18), "Select listed (" + m_propFiltered.Count + ")"))
        {
            SelectListed();
        }

        Rect scroll = new Rect(px + 4, listTop, w - 8, m_explorerRect.y + m_explorerRect.height - listTop - 6);
        float rh = 19;
        // scroll-wheel over the panel = scroll the list (v93 false-capture fix)
        Rect inner = new Rect(0, 0, w - 28, m_propFiltered.Count * rh);
        {
            m_explorerScroll = PriteLioScrollWheel.Begin(scroll, m_explorerScroll, inner);

            // only build GUI for rows near the visible scroll window — an
            // unfiltered list can be hundreds of props (was hundreds of buttons
            // per frame = the map-load lag). Height still = full list so the
            // scrollbar length/range stays correct.
            int first = Mathf.Max(0, (int)(m_explorerScroll.y / rh) - 1);
            int last = Mathf.Min(m_propFiltered.Count, first + (int)(scroll.height / rh) + 3);

            for (int n = first; n < last; n++)
            {
                int i = m_propFiltered[n];
                Transform t = m_propList[i];
                if (t == null) continue;
                bool inSel = (t == m_selected) || m_selection.Contains(t);
                GUI.color = (t == m_selected) ? Color.green : (inSel ? new Color(0.6f, 1f, 0.6f, 1f) : Color.white);
                // Row rects use absolute positions n * rh inside the full-height content, so the
                // skipped rows still reserve their space.
                if (GUI.Button(new Rect(0, n * rh, inner.width, rh - 1), m_propLabels[i]))
                {
                    // Holding Ctrl when the row is pressed toggles membership; a plain click
                    // replaces the selection.
                    if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                    {
                        ToggleSelect(t);
                    }
                    else
                    {
                        SelectSingle(t);
                    }
                    // v160: keep the move-handle box in sync with whatever is
                    // now selected (was only refreshed on viewport picks/gizmo).
                    RecomputeSelectionBounds();
                }
            }
        }
        GUI.color = Color.white;
        GUI.EndScrollView();
    }
}
