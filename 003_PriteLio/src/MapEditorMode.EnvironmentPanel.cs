/*
 * Draws the immediate-mode environment panel for the dong being edited and turns its controls into
 * edits of the shared m_env* fields: sky/fog, bloom, ambient light, colour grade, screen effects,
 * presets and rain weather. Every control reports whether it moved, and ApplyEnvLive runs once at
 * the end of the frame if any did. The rest of the file hides or shows prop renderers, places and
 * frames the editor camera, and starts editing a dong. BeginEditing clears every per-dong editor
 * field, aims the camera, and requests the shared bundles plus the bundles of the dong and its
 * neighbours.
 */
using UnityEngine;
using System;

public partial class MapEditorMode : CnBehaviour
{
    // ---- environment panel: sky/fog, bloom, ambient, grade, screen fx, presets, weather ----
    private void DrawEnvironmentPanel()
    {
        // Fills the fields from the dong's baked values only once; BeginEditing clears m_envInit,
        // so each newly opened dong is filled again.
        if (!m_envInit) {
            EnvInitFromBaked();
        }
        Color on = new Color(0.6f, 1f, 0.7f, 1f);
        float w = 330f;
        // The "Default" button plus one button per preset, rounded up to rows of four; for
        // example, 6 presets give (6+1+3)/4 = 2 rows.
        int presetRows = (kEnvPresetNames.Length + 1 + 3) / 4;
        // The heights here follow the y steps below. Rain adds 5 rows of 24, 22 for the custom
        // field and 20 for the status line: 120+22+20 = 162. Change a term here whenever a section
        // below gains or loses a row, or the box will not fit its contents.
        float weatherH = 26f + (m_envWeather == 1 ? 162f : 0f);
        float bloomH = m_envBloomSet ? 22f : 0f;
        float gradeH = 22f + (m_envGradeSet ? 208f : 0f);
        // An fx type outside 1..kFxLabels.Length-1 gives zero slider rows, so a bad index does not
        // throw here.
        int fxRows = (m_envFxType > 0 && m_envFxType < kFxLabels.Length) ? kFxLabels[m_envFxType].Length : 0;
        // The base 42 covers the "Screen FX" label (18) and the button row (24). An active effect
        // adds 24 per slider, 22 for an optional tint row and 18 for the status line.
        float fxH = 42f + (m_envFxType > 0 ? fxRows * 24f + (kFxHasCol[m_envFxType] ? 22f : 0f) + 18f : 0f);
        float h = 124f + bloomH + 22f + gradeH + fxH + 20f + presetRows * 24f + 6f + weatherH + 20f + 10f;
        float panelX = NextPanelX(w);
        m_envRect = new Rect(panelX, PanelTop(), w, h);
        GUI.color = new Color(0.1f, 0.12f, 0.16f, 0.96f);
        GUI.Box(m_envRect, "");
        GUI.color = Color.white;
        float x = m_envRect.x + 8f;
        float y = m_envRect.y + 6f;
        // Leaves a 70-pixel label column on the left and room for the value readout on the right.
        float sliderW = w - 16f - 70f - 40f;
        GUI.Label(new Rect(x, y, w - 16f, 20f), "ENVIRONMENT  —  dong " + TargetX.ToString() + "_" + TargetY.ToString() + (m_envSet ? "  (override)" : "  (baked)"));
        y += 24f;
        bool changed = false;

        // sky / fog
        changed = EnvColorRow("Sky/Fog", ref m_envFog, x, ref y, w) | changed;
        // The non-short-circuit | makes each EnvColorRow run, and so draw, even when an earlier
        // control already set changed.
        changed = EnvColorRow("Tint", ref m_envLight, x, ref y, w) | changed;
        GUI.Label(new Rect(x, y, 64f, 18f), "Density");
        float density = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envFogDepth, 0.5f, 8f);
        GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envFogDepth.ToString("0.0"));
        // The 0.001 threshold keeps float noise in the slider's return value from marking a change
        // and calling ApplyEnvLive on every repaint.
        if (Mathf.Abs(density - m_envFogDepth) > 0.001f) {
            m_envFogDepth = density;
            changed = true;
        }
        y += 26f;

        // bloom
        GUI.color = m_envBloomSet ? on : Color.white;
        // Switching bloom on or off counts as a change by itself, so the next apply picks up the
        // new on/off state without any slider moving.
        if (GUI.Button(new Rect(x, y, 64f, 18f), "Bloom")) {
            m_envBloomSet = !m_envBloomSet;
            changed = true;
        }
        GUI.color = Color.white;
        if (m_envBloomSet) {
            float bloom = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envBloom, 0f, 4f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envBloom.ToString("0.0"));
            if (Mathf.Abs(bloom - m_envBloom) > 0.001f) {
                m_envBloom = bloom;
                changed = true;
            }
            y += 24f;
            changed = EnvColorRow("Glow col", ref m_envBloomColor, x, ref y, w) | changed;
        } else {
            GUI.Label(new Rect(x + 70f, y, w - 86f, 18f), "(off — dong default)");
            y += 24f;
        }

        // ambient light
        GUI.color = m_envAmbLightSet ? on : Color.white;
        if (GUI.Button(new Rect(x, y, 64f, 18f), "Ambient")) {
            m_envAmbLightSet = !m_envAmbLightSet;
            changed = true;
        }
        GUI.color = Color.white;
        if (m_envAmbLightSet) {
            // Splits the width right of the label column into three equal slider slots for red,
            // green and blue; alpha is always rebuilt as 1.
            float third = (w - 16f - 70f) / 3f;
            float r = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, third - 4f, 12f), m_envAmbLight.r, 0f, 1f);
            float g = GUI.HorizontalSlider(new Rect(x + 70f + third, y + 5f, third - 4f, 12f), m_envAmbLight.g, 0f, 1f);
            float b = GUI.HorizontalSlider(new Rect(x + 70f + third * 2f, y + 5f, third - 4f, 12f), m_envAmbLight.b, 0f, 1f);
            if (Mathf.Abs(r - m_envAmbLight.r) > 0.001f || Mathf.Abs(g - m_envAmbLight.g) > 0.001f || Mathf.Abs(b - m_envAmbLight.b) > 0.001f) {
                m_envAmbLight = new Color(r, g, b, 1f);
                changed = true;
            }
        } else {
            GUI.Label(new Rect(x + 70f, y, w - 86f, 18f), "(off — dong default)");
        }
        y += 22f;

        // colour grade
        GUI.color = m_envGradeSet ? on : Color.white;
        if (GUI.Button(new Rect(x, y, 64f, 18f), "Grade")) {
            m_envGradeSet = !m_envGradeSet;
            changed = true;
        }
        GUI.color = Color.white;
        // With grading off the section is one row, which is the fixed 22 already counted in
        // gradeH.
        if (!m_envGradeSet) {
            GUI.Label(new Rect(x + 70f, y, w - 86f, 18f), "(off — gray/sepia/night/vignette)");
            y += 22f;
        } else {
            y += 22f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Sat");
            float sat = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envGSat, 0f, 2f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envGSat.ToString("0.00"));
            if (Mathf.Abs(sat - m_envGSat) > 0.001f) {
                m_envGSat = sat;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Con");
            float con = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envGCon, 0.5f, 2f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envGCon.ToString("0.00"));
            if (Mathf.Abs(con - m_envGCon) > 0.001f) {
                m_envGCon = con;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Bri");
            float bri = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envGBri, 0.2f, 2f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envGBri.ToString("0.00"));
            if (Mathf.Abs(bri - m_envGBri) > 0.001f) {
                m_envGBri = bri;
                changed = true;
            }
            y += 24f;
            changed = EnvColorRow("Tint", ref m_envGTint, x, ref y, w) | changed;
            GUI.Label(new Rect(x, y, 64f, 18f), "Tint amt");
            float tintAmt = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envGTintAmt, 0f, 1f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envGTintAmt.ToString("0.00"));
            if (Mathf.Abs(tintAmt - m_envGTintAmt) > 0.001f) {
                m_envGTintAmt = tintAmt;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Vignette");
            float vig = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envGVig, 0f, 1f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envGVig.ToString("0.00"));
            if (Mathf.Abs(vig - m_envGVig) > 0.001f) {
                m_envGVig = vig;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Vig start");
            float vigSoft = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envGVigSoft, 0f, 1f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envGVigSoft.ToString("0.00"));
            if (Mathf.Abs(vigSoft - m_envGVigSoft) > 0.001f) {
                m_envGVigSoft = vigSoft;
                changed = true;
            }
            y += 24f;
            // Five buttons with four 4-pixel gaps, hence the extra 16 taken from the width.
            float gradeBtnW = (w - 16f - 16f) / 5f;
            string[] gradeNames = new string[] { "None", "Gray", "Sepia", "Night", "Punchy" };
            for (int i = 0; i < gradeNames.Length; i++) {
                if (GUI.Button(new Rect(x + i * (gradeBtnW + 4f), y, gradeBtnW, 20f), gradeNames[i])) {
                    // The button index goes straight to GradePreset, so the order of gradeNames
                    // has to match the order GradePreset expects.
                    GradePreset(i);
                    changed = true;
                }
            }
            y += 24f;
            GUI.color = new Color(1f, 1f, 1f, 0.6f);
            // The colour-grade manager's last status, drawn dimmed under the sliders.
            GUI.Label(new Rect(x, y, w - 16f, 16f), "fx: " + ColorGradeManager.LastStatus);
            GUI.color = Color.white;
            y += 18f;
        }

        // screen fx
        GUI.Label(new Rect(x, y, w - 16f, 18f), "Screen FX");
        y += 18f;
        float fxBtnW = (w - 16f - 16f) / 5f;
        for (int i = 0; i < kFxNames.Length; i++) {
            GUI.color = m_envFxType == i ? on : Color.white;
            // Clicking the effect that is already active does nothing, so its current parameters
            // are not run through FxPreset again.
            if (GUI.Button(new Rect(x + i * (fxBtnW + 4f), y, fxBtnW, 20f), kFxNames[i]) && m_envFxType != i) {
                // A real effect is chosen through FxPreset(i); index 0 only clears the type and
                // leaves m_envFxP as it was.
                if (i > 0) {
                    FxPreset(i);
                } else {
                    m_envFxType = 0;
                }
                changed = true;
            }
        }
        GUI.color = Color.white;
        y += 24f;
        if (m_envFxType > 0) {
            // The label, min and max tables are indexed the same way by effect type. Slider i
            // writes m_envFxP[i], so m_envFxP needs at least as many entries as the longest label
            // list.
            string[] labels = kFxLabels[m_envFxType];
            float[] mins = kFxMin[m_envFxType];
            float[] maxs = kFxMax[m_envFxType];
            for (int i = 0; i < labels.Length; i++) {
                GUI.Label(new Rect(x, y, 64f, 18f), labels[i]);
                float v = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, w - 16f - 70f - 46f, 12f), m_envFxP[i], mins[i], maxs[i]);
                GUI.Label(new Rect(x + w - 54f, y, 50f, 18f), m_envFxP[i].ToString("0.###"));
                // A finer threshold than the other sliders, matching the three-decimal readout, so
                // small parameter ranges still register drags.
                if (Mathf.Abs(v - m_envFxP[i]) > 0.0001f) {
                    m_envFxP[i] = v;
                    changed = true;
                }
                y += 24f;
            }
            if (kFxHasCol[m_envFxType]) {
                changed = EnvColorRow("Tint", ref m_envFxCol, x, ref y, w) | changed;
            }
            GUI.color = new Color(1f, 1f, 1f, 0.6f);
            GUI.Label(new Rect(x, y, w - 16f, 16f), "fx2: " + PostFxManager.LastStatus);
            GUI.color = Color.white;
            y += 18f;
        }

        // presets: "Default" first, then the named presets, four per row
        GUI.Label(new Rect(x, y, w - 16f, 18f), "Presets");
        y += 20f;
        // Four columns with three 4-pixel gaps, hence the extra 12 taken from the width.
        float presetW = (w - 16f - 12f) / 4f;
        // "Default" marks a change only when EnvSetDefault returns true.
        if (GUI.Button(new Rect(x, y, presetW, 20f), "Default") && EnvSetDefault()) {
            changed = true;
        }
        for (int i = 0; i < kEnvPresetNames.Length; i++) {
            // Presets start at slot 1 because "Default" takes slot 0; for example, preset 3 lands
            // in slot 4, which is column 0 of row 1.
            int slot = i + 1;
            int col = slot % 4;
            int row = slot / 4;
            if (GUI.Button(new Rect(x + col * (presetW + 4f), y + row * 24f, presetW, 20f), kEnvPresetNames[i])) {
                EnvPreset(i);
                changed = true;
            }
        }
        y += presetRows * 24f + 6f;

        // weather
        GUI.Label(new Rect(x, y, 64f, 18f), "Weather");
        GUI.color = m_envWeather == 0 ? on : Color.white;
        // Weather 0 is none and 1 is rain; clicking the mode that is already active is ignored.
        if (GUI.Button(new Rect(x + 70f, y, 74f, 20f), "None") && m_envWeather != 0) {
            m_envWeather = 0;
            changed = true;
        }
        GUI.color = m_envWeather == 1 ? on : Color.white;
        if (GUI.Button(new Rect(x + 148f, y, 74f, 20f), "Rain") && m_envWeather != 1) {
            m_envWeather = 1;
            changed = true;
        }
        GUI.color = Color.white;
        y += 26f;
        if (m_envWeather == 1) {
            GUI.Label(new Rect(x, y, 64f, 18f), "Speed");
            float speed = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envWSpeed, 0.5f, 8f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envWSpeed.ToString("0.0"));
            if (Mathf.Abs(speed - m_envWSpeed) > 0.001f) {
                m_envWSpeed = speed;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Amount");
            float amount = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envWAmount, 5f, 90f);
            // Amount is shown as a whole number and only counts as changed after a move of more
            // than 0.5.
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), ((int)m_envWAmount).ToString());
            if (Mathf.Abs(amount - m_envWAmount) > 0.5f) {
                m_envWAmount = amount;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Size");
            float size = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envWSize, 0.03f, 1.5f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envWSize.ToString("0.00"));
            if (Mathf.Abs(size - m_envWSize) > 0.001f) {
                m_envWSize = size;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Random");
            float sizeRand = GUI.HorizontalSlider(new Rect(x + 70f, y + 5f, sliderW, 12f), m_envWSizeRand, 0f, 1f);
            GUI.Label(new Rect(x + w - 48f, y, 44f, 18f), m_envWSizeRand.ToString("0.00"));
            if (Mathf.Abs(sizeRand - m_envWSizeRand) > 0.001f) {
                m_envWSizeRand = sizeRand;
                changed = true;
            }
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Droplet");
            for (int i = 0; i < WeatherManager.TexNames.Length; i++) {
                // A built-in droplet is highlighted only while no custom name is set; picking one
                // clears the custom name so it takes effect.
                GUI.color = (string.IsNullOrEmpty(m_envWTexName) && m_envWTex == i) ? on : Color.white;
                if (GUI.Button(new Rect(x + 70f + i * 74, y, 70f, 20f), WeatherManager.TexNames[i])) {
                    m_envWTex = i;
                    m_envWTexName = "";
                    changed = true;
                }
            }
            GUI.color = Color.white;
            y += 24f;
            GUI.Label(new Rect(x, y, 64f, 18f), "Custom");
            // A null name is shown as an empty field. Because "" differs from null, the first
            // frame stores "" and marks a change.
            string texName = GUI.TextField(new Rect(x + 70f, y, w - 16f - 70f - 34f, 18f), m_envWTexName == null ? "" : m_envWTexName);
            if (texName != m_envWTexName) {
                m_envWTexName = texName;
                changed = true;
            }
            GUI.color = new Color(1f, 1f, 1f, 0.55f);
            // The extension is shown next to the field, not typed into it.
            GUI.Label(new Rect(x + w - 16f - 30f, y, 30f, 18f), ".png");
            y += 22f;
            GUI.Label(new Rect(x + 70f, y, w - 16f - 70f, 16f), "tex: " + WeatherManager.LastTexStatus);
            GUI.color = Color.white;
            y += 20f;
        }

        GUI.color = new Color(1f, 0.7f, 0.5f, 1f);
        if (GUI.Button(new Rect(x, y, 180f, 20f), "Reset to Default (game)")) {
            // EnvResetAll does the reset itself, and clearing changed stops ApplyEnvLive from also
            // running this frame.
            EnvResetAll();
            changed = false;
        }
        GUI.color = Color.white;
        GUI.Label(new Rect(x + 188f, y + 1f, w - 16f - 188f, 18f), "Sky ON to preview");
        // One apply per frame, after every control has had its chance to change a field.
        if (changed) {
            ApplyEnvLive();
        }
    }

    // ---- prop visibility ----
    private void TogglePropsHidden()
    {
        m_propsHidden = !m_propsHidden;
        ApplyPropVisibility();
    }

    /// <summary>
    /// Visits every renderer under the current dong root, inactive ones included. Renderers that
    /// ShouldHide picks stay disabled whatever the toggle says, and the rest follow m_propsHidden.
    /// </summary>
    private void ApplyPropVisibility()
    {
        Transform root = CurrentDongRoot();
        if (root == null) {
            return;
        }
        foreach (Component c in root.GetComponentsInChildren(typeof(Renderer), true)) {
            Renderer r = c as Renderer;
            if (r == null) continue;
            if (ShouldHide(r)) {
                r.enabled = false;
            } else {
                r.enabled = !m_propsHidden;
            }
        }
    }

    // Always hidden: oversized skirts/planes and render-texture surfaces.
    // Terrain and ground meshes are never hidden.
    private static bool ShouldHide(Renderer r)
    {
        // Names are lower-cased, so "Terrain", "GROUND" and "Map_" all match the checks below.
        string name = r.gameObject.name.ToLower();
        if (name.Contains("terrain") || name.Contains("ground") || name.StartsWith("map_")) {
            return false;
        }
        Vector3 size = r.bounds.size;
        float maxSide = Mathf.Max(size.x, Mathf.Max(size.y, size.z));
        float minSide = Mathf.Min(size.x, Mathf.Min(size.y, size.z));
        // Anything larger than one grid cell along any axis is hidden.
        if (maxSide > DongLoader.GridSize) {
            return true;
        }
        // A large, flat shape: longer than half a cell and thinner than 8 units on its smallest
        // side. For example, a plane spanning 0.6 of a cell and 2 units thick is hidden.
        if (maxSide > DongLoader.GridSize * 0.5f && minSide < 8f) {
            return true;
        }
        Material mat = r.sharedMaterial;
        // Surfaces whose main texture is a RenderTexture are hidden.
        if (mat != null && mat.mainTexture is RenderTexture) {
            return true;
        }
        return false;
    }

    // ---- camera ----
    private void DisableOtherCameras()
    {
        // Disables every camera the search returns except the editor's own m_cam.
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Camera))) {
            Camera c = o as Camera;
            if (c != null && c != m_cam) {
                c.enabled = false;
            }
        }
    }

    private Vector3 DongCenter(int x, int y)
    {
        // The middle of grid cell (x, y) on the XZ plane at height 60; for example, cell (2, 3)
        // gives (2.5·grid, 60, 3.5·grid).
        float grid = DongLoader.GridSize;
        return new Vector3((x + 0.5f) * grid, 60f, (y + 0.5f) * grid);
    }

    private void ResetCamera()
    {
        Vector3 center = DongCenter(TargetX, TargetY);
        // 120 up and 120 back from the centre, so LookAt gives a 45° downward pitch with yaw 0.
        m_cam.transform.position = center + new Vector3(0f, 120f, -120f);
        m_cam.transform.LookAt(center);
        Vector3 e = m_cam.transform.eulerAngles;
        // Copies the resulting angles into m_yaw and m_pitch so free-look continues from this
        // pose.
        m_yaw = e.y;
        m_pitch = e.x;
    }

    // Back the camera off along its view direction until the selection fits.
    private void FrameSelected()
    {
        if (m_selected == null || m_cam == null) {
            return;
        }
        Vector3 center = GizmoCenter();
        float radius = Mathf.Max(SelectedRadius(), 1f);
        // The field of view is clamped to at least 10°, then halved and converted to radians
        // (π/180 per degree).
        float halfFov = Mathf.Max(10f, m_cam.fieldOfView) * 0.5f * 0.017453292f;
        // The distance fits the radius inside the half-angle with 40% margin, and is never less
        // than radius+4. For example, a 60° FOV and radius 10 give 10/tan(30°)·1.4 ≈ 24.2.
        float dist = Mathf.Max(radius / Mathf.Tan(halfFov) * 1.4f, radius + 4f);
        // Keeps the camera's orientation and moves only its position along the current view line.
        m_cam.transform.position = center - m_cam.transform.forward * dist;
        Vector3 e = m_cam.transform.eulerAngles;
        m_yaw = e.y;
        // eulerAngles.x runs from 0 to 360, so looking slightly upward reads as 350 and is turned
        // into -10 to keep pitch signed.
        m_pitch = e.x > 180f ? e.x - 360f : e.x;
    }

    // ---- start editing a dong: reset all editor state, aim camera, load bundles ----
    public void BeginEditing(int x, int y)
    {
        // Test play is left before any editor state is reset.
        if (m_testPlay) {
            ExitTestPlay();
        }
        TargetX = x;
        TargetY = y;
        // Clears every selection, history, per-object and terrain field so nothing from the
        // previous dong carries over.
        m_selection.Clear();
        m_selected = null;
        m_dragAxis = -1;
        m_undo.Clear();
        m_redo.Clear();
        m_noShadowIds.Clear();
        m_noCollisionIds.Clear();
        m_hiddenIds.Clear();
        m_pendingCastHeal.Clear();
        m_pendingCastPaint.Clear();
        m_lockPose.Clear();
        m_groups.Clear();
        m_propListBuilt = false;
        m_paletteBuilt = false;
        m_palDragging = false;
        m_palDragSrc = null;
        m_palettePage = 0;
        ClearPreviews();
        m_editedTerrains.Clear();
        m_paintedTerrains.Clear();
        m_grassedTerrains.Clear();
        m_layerNames = null;
        m_layerTerrain = null;
        m_grassNames = null;
        m_grassTerrain = null;
        // The bundle paths are read from PlayerPrefs only the first time; later calls keep the
        // values already loaded.
        if (!m_bundlePathLoaded) {
            m_bundlePath = PlayerPrefs.GetString("ffMapBundlePath", "");
            m_serverColPath = PlayerPrefs.GetString("ffMapServerColPath", "");
            m_bundlePathLoaded = true;
        }
        m_terrainQualityDirty = true;
        m_collisionDirty = true;
        m_collisionMode = false;
        m_brushStroking = false;
        m_swallowUntil = 0f;
        m_brushArmed = false;
        m_curStrokeSnaps = null;
        m_terrainUndo.Clear();
        m_propsHidden = false;
        m_edited.Clear();
        m_shadowPainted.Clear();
        m_deletedIds.Clear();
        m_added.Clear();
        m_addCounter = 0;
        m_overlaySeeded = false;
        // Turning m_envInit off makes the environment panel reload the new dong's baked values the
        // next time it draws.
        m_envSet = false;
        m_envInit = false;
        m_envWeather = 0;
        m_envWTexName = "";
        m_envBloomSet = false;
        m_envAmbLightSet = false;
        m_envGradeSet = false;
        m_envFxType = 0;
        m_shadowsOn = true;
        LightmapShadows.DisplayEdited = false;

        // Same placement and angle setup as ResetCamera.
        Vector3 center = DongCenter(x, y);
        m_cam.transform.position = center + new Vector3(0f, 120f, -120f);
        m_cam.transform.LookAt(center);
        Vector3 e = m_cam.transform.eulerAngles;
        m_yaw = e.y;
        m_pitch = e.x;

        // Starts a base URL lookup on the asset loader if none is known yet.
        if (AssetLoader.m_Singleton != null && !AssetLoader.HasBaseUrl) {
            AssetLoader.m_Singleton.StartCoroutine(AssetLoader.DoBaseUrlLookup());
        }
        m_fakePlayer.transform.position = center;
        DongLoader.LoadPosition(center);
        RequestDongBundles(x, y);
        m_forceRenderFrames = 900;
        Debug.LogWarning("[MapEditor] begin editing " + DongLoader.GetPrefix(x, y) + " center=" + center.ToString());
    }

    // Shared editor bundles plus the resource and map bundles of the dong and its 8 neighbours.
    private void RequestDongBundles(int cx, int cy)
    {
        // Requests the shared editor bundles first, then the per-dong ones.
        for (int i = 0; i < MapOverlay.EditorSharedBundles.Length; i++) {
            RequestBundle(MapOverlay.EditorSharedBundles[i]);
        }
        for (int ny = cy - 1; ny <= cy + 1; ny++) {
            for (int nx = cx - 1; nx <= cx + 1; nx++) {
                // The grid is 16×16, so neighbours outside it are skipped; for example, dong (0,0)
                // requests only itself and three neighbours.
                if (nx < 0 || ny < 0 || nx >= 16 || ny >= 16) continue;
                string prefix = DongLoader.GetPrefix(nx, ny);
                // The resource bundle name comes from the map prefix with "Map" replaced by
                // "DongResources" and ".resourceFile" added; the map bundle is the prefix plus
                // ".unity3d".
                RequestBundle(prefix.Replace("Map", "DongResources") + ".resourceFile");
                RequestBundle(prefix + ".unity3d");
            }
        }
    }

    // Only known, not-yet-loaded bundles are requested.
    private void RequestBundle(string name)
    {
        // Names missing from the version table are skipped without error, so the neighbour loop
        // can ask for bundles that may not exist.
        if (AssetLoader.bundleVersions == null || !AssetLoader.bundleVersions.ContainsKey(name)) {
            return;
        }
        if (AssetLoader.IsWWWLoaded(name)) {
            return;
        }
        AssetLoader.RequestLoadWWW(name, 0);
    }
}
