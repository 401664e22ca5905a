/*
 * Runs a particle-effect editor inside the game client: Bootstrap creates one persistent object
 * carrying this behaviour, and Start builds a camera, light, ground and line material around a
 * stage far from the origin. Each Update pumps polled jobs in a fixed order (the save send queue,
 * bundle loading with a one-time scan of the game's effect prefabs, a definitions download, the
 * preview's spawn/freeze/respawn cycle, a renderer sweep), then reads hotkeys. OnGUI draws a
 * toolbar, a browser and one right-hand panel. Edits change CustomEffects definitions in place and
 * call Touch, so PumpPreview re-registers the definition and respawns the preview after a short
 * pause.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// [fx1] Effect editor launched offline via /eff: preview stage with free-cam, browser of the
/// game's effects, new-effect templates and an inspector for custom effect definitions.
/// </summary>
public class EffectEditorMode : CnBehaviour
{
    public const int EditorLaunchType = 4;
    public const string kEditorBuild = "fx1";

    // ---------- static state (set by Bootstrap) ----------
    public static bool Active = false;

    /// <summary>
    /// Bundles PumpBundles waits for; a name missing from AssetLoader.bundleVersions is skipped
    /// rather than waited on.
    /// </summary>
    static readonly string[] kBundles = {
        "Effects.resourceFile", "FFREffect.resourceFile", "FFRShared.resourceFile",
        "Tutorial.resourceFile" };

    /// <summary>
    /// Upper bound, exclusive, of the effect-script ids probed in the Effects bundle, so ids 0 to
    /// 1499 are checked once each.
    /// </summary>
    private const int kEsProbeMax = 1500;
    private const float kUiW = 360f;
    private const float kListW = 240f;

    /// <summary>
    /// Preview stage centre; the ground, grid, camera reset and spawned previews are all placed
    /// relative to this point, and PumpEyesores measures distance from it.
    /// </summary>
    static readonly Vector3 kStage = new Vector3(20000f, 0f, 20000f);

    /// <summary>
    /// Index in this array is the value stored in LayerDef.gen; DrawLayerPanel treats index 12 as
    /// the trail generator and sets LayerDef.trail only for it.
    /// </summary>
    static readonly string[] kGenNames = { "POINT","INVPOINT","PLANE","XDONUT","ZDONUT","YDONUT",
        "INV_X","INV_Z","INV_Y","INV_X2","INV_Z2","INV_Y2","TRAIL" };

    /// <summary>
    /// Parallel arrays: kModeVals[i] is the renderMode value written when the button labelled
    /// kModeNames[i] is pressed, so 1 is never offered and "Stretch" writes 3, the value
    /// DrawLayerPanel tests for its extra rows.
    /// </summary>
    static readonly int[] kModeVals = { 0, 2, 3, 4, 5 };
    static readonly string[] kModeNames = { "Billbrd", "Sorted", "Stretch", "HorizBB", "VertBB" };

    // ---------- scene (survives respawn) ----------
    Camera m_cam;
    /// <summary>
    /// Free-cam angles in degrees; kept here rather than read back from the transform so pitch can
    /// be clamped to ±89 before building the rotation.
    /// </summary>
    float m_yaw, m_pitch;
    GameObject m_ground;
    Material m_glMat;
    /// <summary>
    /// Next realtime at which PumpBundles may run again; it throttles the bundle poll to twice a
    /// second.
    /// </summary>
    float m_nextBundlePump;
    float m_nextEyesorePump;
    /// <summary>
    /// Set once every bundle is loaded; after that PumpBundles returns at once, so the probe,
    /// Preload and the defs download start only once.
    /// </summary>
    bool m_bundlesReady;
    bool m_groundOn = true;
    bool m_gridOn = true;

    // ---------- async state ----------
    List<int> m_esIds = new List<int>();
    /// <summary>
    /// Guards the one-time prefab probe; m_esIds is filled in ascending id order by that probe,
    /// which VanillaExists and IndexOfVanilla rely on for their binary search.
    /// </summary>
    bool m_esProbed;
    bool m_bundleDefsLoaded;
    WWW m_defsWWW;
    bool m_defsDone;
    /// <summary>
    /// -1 before bundles are ready, 0 while the .json request runs, 1 while the .txt fallback runs;
    /// PumpDefsDownload moves it past 1 and then stops.
    /// </summary>
    int m_defsUrlIdx = -1;

    // ---------- session ----------
    CustomEffects.EffectDef m_cur;
    /// <summary>
    /// Index into m_cur.layers for the advanced panel; CurLayer resets it to 0 when it falls out of
    /// range after a layer or definition change.
    /// </summary>
    int m_curLayer;
    GameObject m_previewGo;
    /// <summary>
    /// Game effect id shown in the preview when no custom definition is selected; -1 means none,
    /// and SpawnPreview uses m_cur.id in preference when m_cur is set.
    /// </summary>
    int m_previewVanilla = -1;
    float m_spawnTime;
    /// <summary>
    /// Time.time at or after which PumpPreview may spawn again. A value of 0 is the replay request:
    /// it lets a spawn happen even with looping off, and SpawnPreview always replaces it with spawn
    /// time plus 0.4 s.
    /// </summary>
    float m_nextSpawnAt;
    bool m_loopPreview = true;
    bool m_dirty;
    /// <summary>
    /// Realtime of the last Touch; PumpPreview waits until 0.15 s have passed since it, so a
    /// dragged slider respawns the preview once it settles rather than every frame.
    /// </summary>
    float m_dirtyAt;
    bool m_simpleMode = true;
    int m_leftTab;                 // 0=my effects 1=game effects
    bool m_newMenu;
    string m_findField = "";
    float m_freezeAt = -1f;        // >=0: freeze preview at t seconds
    float m_freezeTarget;
    float m_scrubChangedAt;
    float m_lastReal;
    Vector2 m_scrollList;
    Vector2 m_scrollInsp;
    string m_status = "";
    float m_statusFrames;
    string m_idField = "";
    /// <summary>
    /// Written at the end of each OnGUI pass from GUIUtility.keyboardControl; while true, Update
    /// skips camera movement and hotkeys so typing into a text field does not fly the camera or
    /// trigger replay.
    /// </summary>
    bool m_textFocused;
    int m_selVanilla = -1;
    string m_bundlePath = "";
    /// <summary>
    /// Makes Start read the saved bundle directory only the first time, so a later Start does not
    /// overwrite a path typed in this session.
    /// </summary>
    bool m_bundlePathLoaded;
    float m_uiScale = 1f;

    /// <summary>
    /// Panel rectangles in scaled GUI units, rebuilt by each draw pass; MouseOverUI tests the mouse
    /// against them to keep camera input and focus clearing off the panels.
    /// </summary>
    Rect m_listRect, m_inspRect, m_toolbarRect;
    float m_virtW, m_virtH;

    // Save send queue (one call per frame).
    List<string[]> m_sendQueue = new List<string[]>();  // {sentinel, value, dir}
    bool m_unsaved;
    /// <summary>
    /// Incremented for each chunked save and written into every chunk, so chunks from two saves can
    /// be told apart.
    /// </summary>
    int m_saveGen;
    int m_sendTotal;

    /// <summary>
    /// Single entry point that starts the editor; the Active flag makes repeated calls no-ops so
    /// only one editor object is ever created through here.
    /// </summary>
    public static void Bootstrap()
    {
        if (Active) return;
        Active = true;
        AssetLoader.kDisplayProgress = false;   // suppress vanilla fullscreen progress panel

        GameObject go = new GameObject("EffectEditor");
        DontDestroyOnLoad(go);
        CnComponentManager.AddCnComponent<EffectEditorMode>(go, Enums.GUIType.Static);
        Debug.LogWarning("[FxEditor] bootstrapped");
    }

    /// <summary>
    /// Creates the editor's own scene objects, each marked DontDestroyOnLoad so scene loads do not
    /// remove them, then restores saved settings and hides the login UI.
    /// </summary>
    public override void Start()
    {
        Debug.LogWarning("[FxEditor] Start (CnBehaviour lifecycle running)");

        GameObject camGo = new GameObject("FxEditorCamera");
        m_cam = camGo.AddComponent(typeof(Camera)) as Camera;
        camGo.AddComponent(typeof(AudioListener));
        // The MainCamera tag makes Camera.main return this camera; depth 100 makes it draw after
        // cameras with lower depth.
        camGo.tag = "MainCamera";
        m_cam.clearFlags = CameraClearFlags.SolidColor;
        m_cam.backgroundColor = new Color(0.09f, 0.1f, 0.13f);
        m_cam.nearClipPlane = 0.05f;
        m_cam.farClipPlane = 2000f;
        m_cam.depth = 100f;
        m_cam.aspect = (float)Screen.width / (float)Screen.height;
        DontDestroyOnLoad(camGo);
        ResetCamera();

        GameObject lightGo = new GameObject("FxEditorLight");
        Light light = lightGo.AddComponent(typeof(Light)) as Light;
        light.type = LightType.Directional;
        light.intensity = 0.9f;
        lightGo.transform.rotation = Quaternion.Euler(55f, -35f, 0f);
        DontDestroyOnLoad(lightGo);

        m_ground = GameObject.CreatePrimitive(PrimitiveType.Plane);
        m_ground.name = "FxEditorGround";
        m_ground.transform.position = kStage;
        m_ground.transform.localScale = new Vector3(20f, 1f, 20f);
        // Builds the ground material from inline shader source: a lit pass whose diffuse and
        // ambient both use _Color.
        Material groundMat = new Material("Shader \"CFXGround\" { Properties { _Color (\"Color\", Color) = (1,1,1,1) } SubShader { Pass { Lighting On Material { Diffuse [_Color] Ambient [_Color] } } } }");
        groundMat.SetColor("_Color", new Color(0.2f, 0.22f, 0.26f, 1f));
        (m_ground.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material = groundMat;
        DontDestroyOnLoad(m_ground);

        // Vertex-coloured, alpha-blended, unlit material with depth writes, culling and fog off,
        // used by OnRenderObject to draw the grid lines with GL.
        m_glMat = new Material("Shader \"CFXLines\" {SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Fog { Mode Off } BindChannels { Bind \"Color\",color Bind \"Vertex\",vertex } } } }");

        // Starts the loader's base address lookup only when the loader exists and has none yet;
        // the bundle manifest that PumpBundles waits for is read through AssetLoader.
        if (AssetLoader.m_Singleton != null && !AssetLoader.HasBaseUrl)
        {
            AssetLoader.m_Singleton.StartCoroutine(AssetLoader.DoBaseUrlLookup());
        }
        if (!m_bundlePathLoaded)
        {
            m_bundlePath = PlayerPrefs.GetString("ffFxBundlePath", "");
            m_bundlePathLoaded = true;
        }
        // Stored UI scale wins; without one, screens 1600 pixels wide or more default to 125 %.
        m_uiScale = PlayerPrefs.GetFloat("ffFxUiScale", Screen.width >= 1600 ? 1.25f : 1f);
        Screen.lockCursor = false;
        HideLoginUI();
        SetStatus("waiting for asset bundles...");
    }

    /// <summary>
    /// Disables every PriteLioLogin and CnLoginMode component found in the scene, leaving their
    /// objects in place.
    /// </summary>
    void HideLoginUI()
    {
        foreach (Component c in FindObjectsOfType(typeof(PriteLioLogin)))
        {
            Behaviour b = c as Behaviour;
            if (b != null) b.enabled = false;
        }
        foreach (Component c in FindObjectsOfType(typeof(CnLoginMode)))
        {
            Behaviour b = c as Behaviour;
            if (b != null) b.enabled = false;
        }
    }

    /// <summary>
    /// Puts the camera up and to the side of the stage looking at a point 1.2 units above its
    /// centre, then copies the resulting Euler angles into m_yaw and m_pitch so the next mouse look
    /// continues from this view.
    /// </summary>
    void ResetCamera()
    {
        m_cam.transform.position = kStage + new Vector3(4.5f, 3.2f, -6.5f);
        m_cam.transform.LookAt(kStage + new Vector3(0f, 1.2f, 0f));
        Vector3 e = m_cam.transform.eulerAngles;
        m_yaw = e.y; m_pitch = e.x;
    }

    // ---------- update ----------
    public override void Update()
    {
        float rt = Time.realtimeSinceStartup;
        // Uses real time rather than Time.deltaTime so the free-cam still moves while the preview
        // is frozen with timeScale 0. The step is capped at 0.1 s after a hitch and is 0.016 s on
        // the very first call.
        float dt = m_lastReal > 0f ? Mathf.Min(rt - m_lastReal, 0.1f) : 0.016f;
        m_lastReal = rt;

        // Order matters: the send queue and loaders run before PumpPreview, and the scrub check
        // below runs after it, so a scrub-triggered Replay is acted on by the next frame's
        // PumpPreview.
        PumpSendQueue();
        PumpBundles();
        PumpDefsDownload();
        PumpPreview();
        PumpEyesores();

        // Scrub debounce: DrawTimelineRow stamps m_scrubChangedAt on each slider move. Once the
        // slider has been still for 0.25 s the target becomes m_freezeAt and the preview restarts
        // at full speed; PumpPreview then pauses it when it reaches that time. Dragging to 1.2 s
        // respawns the effect and freezes it 1.2 s after the spawn.
        if (m_scrubChangedAt > 0f && rt - m_scrubChangedAt > 0.25f)
        {
            m_scrubChangedAt = 0f;
            m_freezeAt = m_freezeTarget;
            Time.timeScale = 1f;
            Replay();
        }

        if (!m_textFocused)
        {
            HandleFreeCam(dt);
            if (Input.GetKeyDown(KeyCode.F)) ResetCamera();
            if (Input.GetKeyDown(KeyCode.Space)) Replay();
            if (Input.GetKeyDown(KeyCode.LeftArrow)) StepVanilla(-1);
            if (Input.GetKeyDown(KeyCode.RightArrow)) StepVanilla(1);
            if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.S)) Save();
        }
    }

    /// <summary>
    /// Polls at most every 0.5 s until all listed bundles are loaded, requesting any that are not;
    /// completion then probes the game's effect prefabs, preloads custom definitions once and
    /// starts the definitions download.
    /// </summary>
    void PumpBundles()
    {
        if (m_bundlesReady || Time.realtimeSinceStartup < m_nextBundlePump) return;
        m_nextBundlePump = Time.realtimeSinceStartup + 0.5f;
        // bundleVersions is filled once the bundle manifest has loaded.
        if (!AssetLoader.bundleManifestDone) return;

        bool allLoaded = true;
        for (int i = 0; i < kBundles.Length; i++)
        {
            string b = kBundles[i];
            // Requests are re-issued on every poll while a bundle is still unloaded; a bundle
            // absent from bundleVersions neither gets requested nor blocks completion.
            if (AssetLoader.bundleVersions.ContainsKey(b) && !AssetLoader.IsWWWLoaded(b))
            {
                AssetLoader.RequestLoadWWW(b, 0);
                allLoaded = false;
            }
        }
        if (!allLoaded) return;
        m_bundlesReady = true;

        if (!m_esProbed)
        {
            m_esProbed = true;
            try
            {
                AssetBundle ab = AssetLoader.m_LoadWWWClasses["Effects.resourceFile"] as AssetBundle;
                if (ab != null)
                {
                    // Tests every candidate path for ids 0 to 1499 in increasing order, so m_esIds
                    // ends up sorted ascending, as the binary searches require.
                    for (int id = 0; id < kEsProbeMax; id++)
                    {
                        if (ab.Contains("Prefabs/Particle/EffectScripts/ES[" + id + "].prefab")) m_esIds.Add(id);
                    }
                }
            }
            catch (Exception e) { Debug.LogWarning("[FxEditor] ES probe ERR: " + e); }
            Debug.LogWarning("[FxEditor] " + m_esIds.Count + " vanilla ES prefabs found");
        }

        // Preload happens only once even though this block sits after the ready check.
        if (!m_bundleDefsLoaded)
        {
            m_bundleDefsLoaded = true;
            CustomEffects.Preload();
        }
        // Starting from index 0 means the .json name is tried first; PumpDefsDownload advances to
        // the .txt name on failure.
        m_defsUrlIdx = 0;
        StartDefsRequest();

        SetStatus("bundles ready — " + m_esIds.Count + " vanilla effects, " + CustomEffects.Count + " custom defs");
    }

    /// <summary>
    /// Builds the request address from ResourceLocator.GetAddress and a fixed overlay path, picking
    /// the .json name for index 0 and .txt otherwise, and replaces any request in flight.
    /// </summary>
    void StartDefsRequest()
    {
        string baseUrl = "http://" + ResourceLocator.GetAddress() + "/ff/overlays/effects";
        string url = m_defsUrlIdx == 0 ? baseUrl + ".json" : baseUrl + ".txt";
        m_defsWWW = new WWW(url);
    }

    /// <summary>
    /// Handles a finished request: success means non-empty bytes with no error that parse into at
    /// least one definition. An error, empty body, parse exception or zero definitions all move on
    /// to the next name, and after the .txt attempt the download is marked done without result.
    /// </summary>
    void PumpDefsDownload()
    {
        if (m_defsDone || m_defsWWW == null || !m_defsWWW.isDone) return;
        if (string.IsNullOrEmpty(m_defsWWW.error) && m_defsWWW.bytes != null && m_defsWWW.bytes.Length > 0)
        {
            int cnt = 0;
            try { cnt = CustomEffects.LoadFromText(Encoding.UTF8.GetString(m_defsWWW.bytes)); }
            catch (Exception e) { Debug.LogWarning("[FxEditor] defs parse ERR: " + e); }
            if (cnt > 0)
            {
                m_defsDone = true;
                m_defsWWW = null;
                SetStatus(cnt + " custom def(s) loaded from overlays/");
                return;
            }
        }
        m_defsUrlIdx++;
        if (m_defsUrlIdx <= 1) StartDefsRequest();      // json then txt
        else { m_defsDone = true; m_defsWWW = null; }
    }

    // ---------- preview lifecycle ----------
    void PumpPreview()
    {
        if (m_dirty && m_cur != null && Time.realtimeSinceStartup - m_dirtyAt > 0.15f)
        {
            m_dirty = false;
            CustomEffects.SetDef(m_cur);
            KillPreview();
            m_nextSpawnAt = 0f;
        }

        bool want = m_cur != null || m_previewVanilla >= 0;
        if (!want)
        {
            KillPreview();
            return;
        }
        // With no live preview object: loop mode respawns once m_nextSpawnAt passes, and with
        // looping off only a pending replay request (m_nextSpawnAt == 0) spawns. Because
        // SpawnPreview pushes m_nextSpawnAt 0.4 s ahead, a looping effect that destroys itself
        // quickly is respawned no sooner than 0.4 s after its previous spawn.
        if (m_previewGo == null)
        {
            if (m_loopPreview || m_nextSpawnAt == 0f)
            {
                if (Time.time >= m_nextSpawnAt) SpawnPreview();
            }
            return;
        }

        // Freeze point reached: timeScale 0 stops Time.time, so the elapsed time stays put until
        // Resume or Replay sets the scale back to 1. Returning here also skips the auto-replay
        // check below.
        if (m_freezeAt >= 0f && Time.timeScale > 0f && Time.time - m_spawnTime >= m_freezeAt)
        {
            Time.timeScale = 0f;
            return;
        }

        // Auto-replay for one-shot definitions (positive maxTimer) in loop mode, after emission
        // time, particle lifetime and 1.5 s of slack; the Burst template gives 0.6 + 1.0 + 1.5 =
        // 3.1 s. Looping definitions have negative maxTimer and never hit this.
        if (m_cur != null && m_cur.maxTimer > 0f && m_loopPreview &&
            Time.time - m_spawnTime > m_cur.maxTimer + m_cur.longestLife + 1.5f)
        {
            Replay();
        }
    }

    /// <summary>
    /// Replaces the preview with a fresh instance at the stage centre and records its spawn time,
    /// which the freeze, auto-replay and timeline code all measure from.
    /// </summary>
    void SpawnPreview()
    {
        KillPreview();
        int id = m_cur != null ? m_cur.id : m_previewVanilla;
        if (id < 0) return;
        m_previewGo = EffectController.InstantiateEffect(id, kStage, Quaternion.identity, false, null);
        m_spawnTime = Time.time;
        m_nextSpawnAt = Time.time + 0.4f;
    }

    void KillPreview()
    {
        if (m_previewGo != null) { UnityEngine.Object.Destroy(m_previewGo); m_previewGo = null; }
    }

    /// <summary>
    /// Removing the object and zeroing m_nextSpawnAt is the replay request PumpPreview answers on
    /// its next pass, even with looping off; an active freeze is also lifted so the new instance
    /// can run.
    /// </summary>
    void Replay()
    {
        KillPreview();
        m_nextSpawnAt = 0f;
        if (Time.timeScale == 0f) Time.timeScale = 1f;
    }

    // ---------- free-cam ----------
    void HandleFreeCam(float dt)
    {
        if (m_cam == null) return;
        // Right mouse drag turns the camera 3.2 degrees per unit of mouse axis, but not when the
        // drag starts over a panel.
        if (Input.GetMouseButton(1) && !MouseOverUI())
        {
            m_yaw += Input.GetAxis("Mouse X") * 3.2f;
            m_pitch -= Input.GetAxis("Mouse Y") * 3.2f;
            m_pitch = Mathf.Clamp(m_pitch, -89f, 89f);
            m_cam.transform.rotation = Quaternion.Euler(m_pitch, m_yaw, 0f);
        }
        // Movement is in camera-local axes at 6 units per second, or 18 with Shift held; the mouse
        // wheel dollies 8 units per wheel axis unit along the view direction.
        float spd = (Input.GetKey(KeyCode.LeftShift) ? 18f : 6f) * dt;
        Vector3 mv = Vector3.zero;
        if (Input.GetKey(KeyCode.W)) mv += Vector3.forward;
        if (Input.GetKey(KeyCode.S)) mv -= Vector3.forward;
        if (Input.GetKey(KeyCode.D)) mv += Vector3.right;
        if (Input.GetKey(KeyCode.A)) mv -= Vector3.right;
        if (Input.GetKey(KeyCode.E)) mv += Vector3.up;
        if (Input.GetKey(KeyCode.Q)) mv -= Vector3.up;
        if (mv != Vector3.zero) m_cam.transform.Translate(mv * spd, Space.Self);
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0f && !MouseOverUI()) m_cam.transform.Translate(Vector3.forward * scroll * 8f, Space.Self);
    }

    /// <summary>
    /// Converts the mouse from screen pixels, whose origin is bottom-left, into the scaled GUI
    /// space the panel rectangles use, whose origin is top-left. With scale 1.25, screen height
    /// 1000 and mouse y 900, the GUI point has y = (1000 - 900) / 1.25 = 80.
    /// </summary>
    bool MouseOverUI()
    {
        float k = m_uiScale > 0f ? m_uiScale : 1f;
        Vector3 mp = Input.mousePosition;
        Vector2 g = new Vector2(mp.x / k, (Screen.height - mp.y) / k);
        return m_toolbarRect.Contains(g) || m_listRect.Contains(g) || m_inspRect.Contains(g);
    }

    // Disable renderers that draw a RenderTexture, and huge renderers parked far from the
    // preview stage.
    void PumpEyesores()
    {
        // Runs at most once per real second, because FindObjectsOfType walks every renderer in the
        // scene.
        if (Time.realtimeSinceStartup < m_nextEyesorePump) return;
        m_nextEyesorePump = Time.realtimeSinceStartup + 1f;
        foreach (Component c in FindObjectsOfType(typeof(Renderer)))
        {
            Renderer r = c as Renderer;
            // Skips already-disabled renderers and the editor ground; the other editor objects
            // have no renderer here to catch.
            if (r == null || !r.enabled || r.gameObject == m_ground) continue;
            Material m = r.sharedMaterial;
            if (m != null && m.mainTexture is RenderTexture) { r.enabled = false; continue; }
            Vector3 s = r.bounds.size;
            // A renderer whose largest bounds dimension exceeds 512 units and whose pivot lies
            // more than 2000 units from the stage is disabled; nothing in this sweep ever
            // re-enables a renderer.
            if (Mathf.Max(s.x, Mathf.Max(s.y, s.z)) > 512f && Vector3.Distance(r.transform.position, kStage) > 2000f)
                r.enabled = false;
        }
    }

    // GL ground grid around the preview stage.
    public override void OnRenderObject()
    {
        // Draws only for the editor camera and only while the grid toggle is on.
        if (!m_gridOn || m_glMat == null || Camera.current != m_cam) return;
        m_glMat.SetPass(0);
        GL.Begin(GL.LINES);
        // 33 lines in each direction at 1-unit spacing span a 32 x 32 square centred on the stage,
        // lifted 0.02 above the ground plane to avoid depth fighting. The line through the centre
        // is tinted red along X and blue along Z.
        for (int i = -16; i <= 16; i++)
        {
            bool mid = (i == 0);
            GL.Color(i == 0 ? new Color(0.7f, 0.3f, 0.3f, 0.8f) : new Color(1f, 1f, 1f, 0.1f));
            GL.Vertex3(kStage.x - 16f, 0.02f, kStage.z + i); GL.Vertex3(kStage.x + 16f, 0.02f, kStage.z + i);
            GL.Color(mid ? new Color(0.3f, 0.4f, 0.8f, 0.8f) : new Color(1f, 1f, 1f, 0.1f));
            GL.Vertex3(kStage.x + i, 0.02f, kStage.z - 16f); GL.Vertex3(kStage.x + i, 0.02f, kStage.z + 16f);
        }
        GL.End();
    }

    // ---------- templates ----------
    int NextFreeId()
    {
        // Custom ids start at 5000 and take the first unused value; with 5000 and 5001 taken this
        // returns 5002.
        int id = 5000;
        while (CustomEffects.Has(id)) id++;
        return id;
    }

    /// <summary>
    /// Builds a one-layer definition from a named preset, registers it right away so the preview
    /// can spawn it, and selects it. A kind matching no branch gets the Empty defaults.
    /// </summary>
    void NewFromTemplate(string kind)
    {
        CustomEffects.EffectDef def = new CustomEffects.EffectDef();
        def.id = NextFreeId();
        def.name = kind.ToLower();
        // Negative maxTimer marks a looping definition whose cycle length is the magnitude, so -1
        // is a 1 s looping cycle; the inspector toggles flip this sign.
        def.maxTimer = -1f;

        CustomEffects.LayerDef L = new CustomEffects.LayerDef();
        L.name = "layer0";
        CustomEffects.AnimDef anim = new CustomEffects.AnimDef();
        L.anim = anim;
        // Every layer starts with a key at t 0 with emission on; the advanced editor keeps at
        // least one key per layer.
        L.keys.Add(new CustomEffects.KeyDef(0f, Vector3.zero, true));

        if (kind == "Fire")
        {
            L.count = 2f; L.rate = 24f; L.life = 0.9f; L.size = 0.9f;
            L.vel = new Vector3(0f, 2.2f, 0f); L.rndPos = 0.25f; L.rndAng = 0.05f; L.rndVel = 0.35f;
            L.texProc = "blob"; L.blend = "add";
            anim.force = new Vector3(0f, 0.8f, 0f); anim.sizeGrow = -0.3f;
            anim.colors = new Color[]
            {
                new Color(1f, 1f, 0.85f, 0f), new Color(1f, 0.85f, 0.45f, 1f), new Color(1f, 0.55f, 0.15f, 1f),
                new Color(0.85f, 0.25f, 0.05f, 0.7f), new Color(0.3f, 0.05f, 0f, 0f)
            };
        }
        else if (kind == "Smoke")
        {
            L.count = 1f; L.rate = 7f; L.life = 2.8f; L.size = 1.3f;
            L.vel = new Vector3(0f, 1.1f, 0f); L.rndPos = 0.3f; L.rndAng = 0.08f; L.rndVel = 0.40f;
            L.texProc = "smoke"; L.blend = "alpha";
            anim.sizeGrow = 0.6f;
            anim.colors = new Color[]
            {
                new Color(0.5f,0.5f,0.5f,0f), new Color(0.45f,0.45f,0.45f,0.55f), new Color(0.4f,0.4f,0.4f,0.5f),
                new Color(0.35f,0.35f,0.35f,0.3f), new Color(0.3f,0.3f,0.3f,0f)
            };
        }
        else if (kind == "Sparkle")
        {
            L.count = 3f; L.rate = 14f; L.life = 0.8f; L.size = 0.35f;
            L.vel = new Vector3(0f, 0.5f, 0f); L.rndPos = 0.9f; L.rndAng = 0.6f; L.rndVel = 0.5f;
            L.texProc = "spark"; L.blend = "add";
            anim.sizeGrow = -0.2f;
            anim.colors = new Color[]
            {
                new Color(1f,1f,1f,0f), Color.white, new Color(0.6f,0.9f,1f,1f),
                new Color(0.4f,0.7f,1f,0.5f), new Color(0.2f,0.4f,0.8f,0f)
            };
        }
        else if (kind == "Burst")
        {
            def.maxTimer = 0.6f; def.longestLife = 1.0f;
            L.count = 40f; L.rate = 2f; L.life = 0.7f; L.size = 0.5f;
            L.vel = new Vector3(2.6f, 2.6f, 2.6f); L.rndPos = 0.15f; L.rndAng = 1f; L.rndVel = 0.30f;
            L.texProc = "blob"; L.blend = "add";
            anim.damping = 0.9f; anim.sizeGrow = -0.5f;
            anim.colors = new Color[]
            {
                new Color(1f,0.95f,0.7f,1f), new Color(1f,0.7f,0.3f,1f), new Color(1f,0.45f,0.1f,0.8f),
                new Color(0.7f,0.2f,0.05f,0.4f), new Color(0.25f,0.05f,0f,0f)
            };
            L.keys.Add(new CustomEffects.KeyDef(0.5f, Vector3.zero, false));  // stops emitting at half-cycle
        }
        else // Empty
        {
            anim.colors = new Color[]
            {
                new Color(1f,1f,1f,0f), new Color(1f,0.9f,0.6f,1f), new Color(1f,0.6f,0.2f,1f),
                new Color(0.8f,0.3f,0.1f,0.6f), new Color(0.4f,0.1f,0.05f,0f)
            };
        }

        // The layer is added after the preset branch so Burst's extra key is already in place when
        // the definition is registered.
        def.layers.Add(L);
        CustomEffects.SetDef(def);
        m_simpleMode = true;
        m_leftTab = 0;
        m_unsaved = true;               // in-memory only until Save
        Select(def);
        SetStatus("new \"" + kind + "\" effect created, id " + def.id);
    }

    /// <summary>
    /// Switches the session to a custom definition: layer selection, freeze point and vanilla
    /// preview are reset, the id text field is refilled, and a replay is requested so the preview
    /// shows the new selection.
    /// </summary>
    void Select(CustomEffects.EffectDef def)
    {
        m_cur = def;
        m_curLayer = 0;
        m_previewVanilla = -1;
        m_idField = def != null ? def.id.ToString() : "";
        m_freezeAt = -1f;
        Replay();
    }

    /// <summary>
    /// Previews a game effect with no custom definition selected; m_selVanilla also remembers which
    /// row the browser and arrow keys treat as current.
    /// </summary>
    void SelectVanilla(int esId)
    {
        m_cur = null;
        m_previewVanilla = esId;
        m_selVanilla = esId;
        m_freezeAt = -1f;
        Replay();
    }

    /// <summary>
    /// Copies a game effect prefab into an editable definition: timing from its
    /// EffectEmitterController, then one layer per non-null particle prefab, filled from whichever
    /// emitter, animator and renderer components that prefab carries. Returns null, after setting a
    /// status message, when the prefab or its controller cannot be loaded.
    /// </summary>
    CustomEffects.EffectDef BuildDefFromEs(int esId, int targetId)
    {
        string path = "Prefabs/Particle/EffectScripts/ES[" + esId + "].prefab";
        UnityEngine.Object raw = AssetLoader.RequestImmediateLoad(path, typeof(GameObject));
        GameObject proto = raw as GameObject;
        if (proto == null) { SetStatus("ES[" + esId + "] load failed"); return null; }

        EffectEmitterController esc = proto.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
        if (esc == null) { SetStatus("ES[" + esId + "] has no EffectEmitterController"); return null; }

        CustomEffects.EffectDef def = new CustomEffects.EffectDef();
        def.id = targetId;
        def.name = "ES" + esId + " copy";
        def.maxTimer = esc.maxTimer;
        def.longestLife = esc.longestLifeTime;
        def.trailTimes = esc.TrailTimes;
        // Records the source id as the mesh source only when the prefab has a nif object; 0 means
        // none, which is also what the inspector's remove button writes.
        def.nifFrom = esc.nifObject != null ? esId : 0;

        // Counts only rendered layers, so matChild is the position among rendered layers, matching
        // the material label in the advanced panel; layers without a renderer do not advance it.
        int matChild = 0;
        if (esc.particles != null)
        {
            for (int p = 0; p < esc.particles.Length; p++)
            {
                GameObject pref = esc.particles[p].particlePrefab;
                if (pref == null) continue;
                CustomEffects.LayerDef L = new CustomEffects.LayerDef();

                ParticleEmitterController pec = pref.GetComponent(typeof(ParticleEmitterController)) as ParticleEmitterController;
                if (pec != null)
                {
                    // Fallback names use the particle index p, which still counts prefabs that
                    // were skipped as null.
                    L.name = string.IsNullOrEmpty(pec.particleName) ? "layer" + p : pec.particleName;
                    L.gen = (int)pec.m_iGenType;
                    L.count = pec.numberPerGeneration; L.rate = pec.generationsPerSecond;
                    L.life = pec.lifeTime; L.size = pec.initialSize;
                    L.vel = pec.initVelocity; L.plane = pec.plane;
                    L.rndPos = pec.randomPosition; L.rndAng = pec.randomAngle;
                    L.rndVel = pec.randomVelocity; L.rndTime = pec.randomTime;
                    // Each texture key rect becomes an {x, y, width, height} array.
                    if (pec.textureKeys != null && pec.textureKeys.Length > 0)
                    {
                        L.tiles = new float[pec.textureKeys.Length][];
                        for (int t = 0; t < pec.textureKeys.Length; t++)
                        {
                            Rect r = pec.textureKeys[t];
                            L.tiles[t] = new[] { r.x, r.y, r.width, r.height };
                        }
                    }
                }

                ParticleEmitter pe = pref.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
                if (pe != null)
                {
                    L.useWorldSpace = pe.useWorldSpace; L.engineEmit = pe.emit;
                    L.minEmission = pe.minEmission; L.maxEmission = pe.maxEmission;
                    L.emitterVelScale = pe.emitterVelocityScale;
                    L.worldVel = pe.worldVelocity; L.localVel = pe.localVelocity; L.rndVel3 = pe.rndVelocity;
                    L.minSize = pe.minSize; L.maxSize = pe.maxSize;
                    L.minEnergy = pe.minEnergy; L.maxEnergy = pe.maxEnergy;
                }

                ParticleAnimator pa = pref.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
                if (pa != null)
                {
                    CustomEffects.AnimDef A = new CustomEffects.AnimDef();
                    A.animColor = pa.doesAnimateColor;
                    Color[] cols = pa.colorAnimation;
                    // Colours are copied only when exactly five are present; otherwise the AnimDef
                    // keeps whatever colours a new AnimDef starts with.
                    if (cols != null && cols.Length == 5) A.colors = cols;
                    A.force = pa.force; A.rndForce = pa.rndForce;
                    A.sizeGrow = pa.sizeGrow; A.damping = pa.damping;
                    A.autodestruct = pa.autodestruct;
                    A.worldRotAxis = pa.worldRotationAxis; A.localRotAxis = pa.localRotationAxis;
                    L.anim = A;
                }

                ParticleRenderer prend = pref.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
                bool rendered = false;
                if (prend != null)
                {
                    rendered = true;
                    L.renderMode = (int)prend.particleRenderMode;
                    L.lengthScale = prend.lengthScale; L.velocityScale = prend.velocityScale;
                    L.maxParticleSize = prend.maxParticleSize;
                    L.uvx = prend.uvAnimationXTile; L.uvy = prend.uvAnimationYTile; L.uvcycles = prend.uvAnimationCycles;
                    // Any exception while reading the curves is swallowed so one bad curve does
                    // not stop the import; curves assigned before the failure stay set.
                    try { L.widthCurve = CurvePairs(prend.widthCurve); L.heightCurve = CurvePairs(prend.heightCurve); L.rotationCurve = CurvePairs(prend.rotationCurve); } catch { }
                }
                else if (pref.GetComponent(typeof(MeshRenderer)) != null)
                {
                    rendered = true;    // MeshParticleEmitter renders through MeshRenderer
                }

                L.trail = pref.GetComponent(typeof(ParticleTrailController)) != null;
                // Rendered layers borrow the original prefab's material through the es source with
                // their own procedural texture and tint cleared; layers with no renderer fall back
                // to the self-drawn material.
                if (rendered)
                {
                    L.matSrc = "es"; L.matId = esId; L.matChild = matChild++;
                    L.texProc = ""; L.tint = null;
                }
                else
                {
                    L.matSrc = "self";
                }

                // Script keys become layer keys carrying time, translation and an on flag that is
                // true for any non-zero generation type.
                EffectEmitterController.ScriptKey[] keys = esc.particles[p].scriptKeys;
                if (keys != null)
                {
                    for (int k = 0; k < keys.Length; k++)
                        L.keys.Add(new CustomEffects.KeyDef(keys[k].time, keys[k].translate, keys[k].genType != 0));
                }

                def.layers.Add(L);
            }
        }
        return def;
    }

    /// <summary>
    /// Reduces a curve to {time, value} pairs, dropping tangents; null and keyless curves both give
    /// null.
    /// </summary>
    static float[][] CurvePairs(AnimationCurve c)
    {
        if (c == null) return null;
        Keyframe[] k = c.keys;
        if (k == null || k.Length == 0) return null;
        float[][] o = new float[k.Length][];
        for (int i = 0; i < k.Length; i++) o[i] = new[] { k[i].time, k[i].value };
        return o;
    }

    // ---------- save ----------
    void Save()
    {
        // Clears the unsaved mark first, so in the chunked path the toolbar stops showing Save*
        // before all chunks have been sent. The typed bundle directory is stored in PlayerPrefs on
        // every save.
        m_unsaved = false;
        string json = CustomEffects.SerializeAll();
        string b64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        // Directory handed along with the data: backslashes become forward slashes and trailing
        // slashes are trimmed, so "C:\fx\" is sent as "C:/fx".
        string dir = (m_bundlePath ?? "").Replace("\\", "/").TrimEnd('/');
        PlayerPrefs.SetString("ffFxBundlePath", m_bundlePath ?? "");

        // Payloads over 20000 base64 characters go through the per-frame queue; smaller ones are
        // sent in a single external call with the effects prefix.
        if (b64.Length > 20000)
        {
            QueueChunked("__OVLTXT__", "effects", b64, dir);
            return;
        }
        Application.ExternalCall("recv_save_overlay", "effects", b64, dir);
        SetStatus("saved effects.json (" + CustomEffects.Count + " def, " + json.Length + " bytes)");
    }

    /// <summary>
    /// Splits the base64 text into 4096-character chunks, each sent as
    /// "prefix|index|total|generation|data". A 9000-character payload gives total = (9000 + 4095) /
    /// 4096 = 3 chunks of 4096, 4096 and 808 characters, queued three times over for 9 entries.
    /// Earlier entries still waiting in the queue are left in place.
    /// </summary>
    void QueueChunked(string sentinel, string prefix, string b64, string dir)
    {
        int total = (b64.Length + 4096 - 1) / 4096;
        if (total < 1) total = 1;
        m_saveGen++;
        // every chunk is queued three times
        for (int rep = 0; rep < 3; rep++)
            for (int i = 0; i < total; i++)
            {
                int start = i * 4096;
                string part = b64.Substring(start, Mathf.Min(4096, b64.Length - start));
                m_sendQueue.Add(new[] { sentinel, prefix + "|" + i + "|" + total + "|" + m_saveGen + "|" + part, dir });
            }
        // m_sendTotal is the queue length including any entries left from an earlier save, and
        // PumpSendQueue reports progress against it.
        m_sendTotal = m_sendQueue.Count;
    }

    /// <summary>
    /// Sends one queued entry per Update, oldest first, and reports progress; with 9 entries the
    /// status reads "saving... 1/9" after the first call and "save DONE (9 chunks)" after the last.
    /// </summary>
    void PumpSendQueue()
    {
        if (m_sendQueue.Count == 0) return;
        string[] item = m_sendQueue[0];
        m_sendQueue.RemoveAt(0);
        Application.ExternalCall("recv_save_overlay", item[0], item[1], item[2]);
        int done = m_sendQueue.Count;
        if (done == 0) SetStatus("save DONE (" + m_sendTotal + " chunks)");
        else SetStatus("saving... " + (m_sendTotal - done) + "/" + m_sendTotal);
    }

    // ---------- render ----------
    public override void OnGUI()
    {
        // All GUI drawing runs in virtual units: the matrix scales by m_uiScale, and the virtual
        // width and height are the screen size divided by it, so at 125 % a 1600-pixel screen is
        // laid out as 1280 units wide.
        GUI.matrix = Matrix4x4.Scale(new Vector3(m_uiScale, m_uiScale, 1f));
        m_virtW = Screen.width / m_uiScale; m_virtH = Screen.height / m_uiScale;
        // Cleared before drawing and recomputed from keyboard focus after it, so Update sees the
        // focus state left by the latest GUI event.
        m_textFocused = false;

        DrawToolbar();
        DrawBrowser();
        if (m_cur != null) DrawInspector();
        else if (m_leftTab == 1 && m_selVanilla >= 0) DrawVanillaPanel();
        else DrawWelcomePanel();

        // Counts down once per OnGUI call, and Unity makes such a call for each GUI event, so the
        // 600 set by SetStatus is a number of calls rather than of rendered frames.
        if (m_statusFrames > 0f)
        {
            m_statusFrames--;
            GUI.color = new Color(0f, 0f, 0f, 0.75f);
            GUI.Box(new Rect(8f, m_virtH - 26f, m_virtW - 16f, 20f), "");
            GUI.color = Color.white;
            GUI.Label(new Rect(14f, m_virtH - 25f, m_virtW - 24f, 18f), m_status);
        }
        m_textFocused = GUIUtility.keyboardControl != 0;
        // A mouse press outside every panel drops keyboard focus, so clicking in the 3D view hands
        // keys back to the free-cam and hotkeys.
        if (Event.current.type == EventType.MouseDown && !MouseOverUI()) GUIUtility.keyboardControl = 0;
    }

    /// <summary>
    /// Lays buttons left to right by advancing x after each one; the bar grows by a second 26-unit
    /// row while the New menu is open, and m_toolbarRect records that height for the panels below
    /// and for MouseOverUI.
    /// </summary>
    void DrawToolbar()
    {
        float rh = 26f;
        float h = rh + 6f + (m_newMenu ? 26f : 0f);
        m_toolbarRect = new Rect(0f, 0f, m_virtW, h);
        GUI.color = new Color(0.10f, 0.12f, 0.16f, 0.96f);
        GUI.Box(m_toolbarRect, "");
        GUI.color = Color.white;

        float x = 6f, y = 3f;
        GUI.Label(new Rect(x, y + 2f, 110f, 20f), "EFFECT EDITOR");
        x += 112f;

        GUI.color = m_newMenu ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x, y, 50f, rh - 4f), "New")) m_newMenu = !m_newMenu;
        x += 54f;

        GUI.color = m_unsaved ? Color.yellow : Color.white;
        if (GUI.Button(new Rect(x, y, 70f, rh - 4f), m_unsaved ? "Save*" : "Save (^S)")) Save();
        x += 74f;
        GUI.color = Color.white;

        if (GUI.Button(new Rect(x, y, 60f, rh - 4f), "Replay")) Replay();
        x += 64f;
        GUI.color = m_loopPreview ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x, y, 50f, rh - 4f), "Loop")) m_loopPreview = !m_loopPreview;
        x += 54f;
        GUI.color = m_groundOn ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x, y, 58f, rh - 4f), "Ground")) { m_groundOn = !m_groundOn; if (m_ground != null) m_ground.SetActiveRecursively(m_groundOn); }
        x += 62f;
        GUI.color = m_gridOn ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x, y, 42f, rh - 4f), "Grid")) m_gridOn = !m_gridOn;
        x += 46f;
        GUI.color = Color.white;
        if (GUI.Button(new Rect(x, y, 30f, rh - 4f), "II")) Time.timeScale = 0f;
        x += 32f;
        if (GUI.Button(new Rect(x, y, 36f, rh - 4f), "1/4")) Time.timeScale = 0.25f;
        x += 38f;
        if (GUI.Button(new Rect(x, y, 30f, rh - 4f), "1x")) Time.timeScale = 1f;
        x += 34f;
        if (GUI.Button(new Rect(x, y, 56f, rh - 4f), "UI " + Mathf.RoundToInt(m_uiScale * 100f) + "%"))
        {
            // Scale steps by 0.25 and wraps to 1.0 once it has reached 1.5, so 1.0 → 1.25 → 1.5 →
            // 1.0, and the choice is stored right away.
            m_uiScale = m_uiScale >= 1.5f ? 1.0f : m_uiScale + 0.25f;
            PlayerPrefs.SetFloat("ffFxUiScale", m_uiScale);
        }
        x += 60f;

        GUI.Label(new Rect(x, y + 2f, 90f, 20f), "bundle dir:");
        x += 66f;
        // The directory field takes the space left after reserving 340 units for the hint label,
        // but never less than 120 units.
        float dirW = Mathf.Max(120f, m_virtW - x - 340f);
        m_bundlePath = GUI.TextField(new Rect(x, y + 1f, dirW, 20f), m_bundlePath ?? "", 260);
        x += dirW + 8f;
        GUI.Label(new Rect(x, y + 2f, 330f, 20f), "[fx1] RMB+WASD fly | F cam | Space replay | defs: " + CustomEffects.Count);

        if (m_newMenu)
        {
            float bx = 118f;
            float by = y + rh;
            GUI.Label(new Rect(6f, by + 3f, 110f, 20f), "start from:");
            for (int i = 0; i < kTemplateNames.Length; i++)
            {
                if (GUI.Button(new Rect(bx, by + 1f, 70f, rh - 6f), kTemplateNames[i]))
                {
                    m_newMenu = false; NewFromTemplate(kTemplateNames[i]);
                }
                bx += 74f;
            }
        }
    }

    /// <summary>
    /// Button order for the New menu; each name is also the kind string NewFromTemplate compares
    /// against, with "Empty" landing in its fallback branch.
    /// </summary>
    static readonly string[] kTemplateNames = { "Fire", "Smoke", "Sparkle", "Burst", "Empty" };

    /// <summary>
    /// Left column with two tabs: custom definitions, or the probed game effects with prev/next and
    /// find-by-id controls. Rows sit inside a scroll view and only rows near the visible window are
    /// drawn.
    /// </summary>
    void DrawBrowser()
    {
        float top = m_toolbarRect.yMax + 2f;
        float h = m_virtH - top - 30f;
        m_listRect = new Rect(0f, top, kListW, h);
        GUI.color = new Color(0.10f, 0.12f, 0.16f, 0.94f);
        GUI.Box(m_listRect, "");
        GUI.color = Color.white;

        float x = m_listRect.x + 6f, y = m_listRect.y + 4f;
        GUI.color = m_leftTab == 0 ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x, y, 105f, 20f), "My Effects (" + CustomEffects.Count + ")")) m_leftTab = 0;
        GUI.color = m_leftTab == 1 ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x + 110f, y, 105f, 20f), "Game (" + m_esIds.Count + ")")) m_leftTab = 1;
        GUI.color = Color.white;
        y += 24f;

        if (m_leftTab == 1)
        {
            if (GUI.Button(new Rect(x, y, 74f, 18f), "< prev")) StepVanilla(-1);
            if (GUI.Button(new Rect(x + 78f, y, 74f, 18f), "next >")) StepVanilla(1);
            GUI.Label(new Rect(x + 158f, y, 60f, 18f), "(arrows)");
            y += 22f;
            GUI.Label(new Rect(x, y, 46f, 18f), "find id:");
            m_findField = GUI.TextField(new Rect(x + 48f, y, 56f, 18f), m_findField, 6);
            if (GUI.Button(new Rect(x + 108f, y, 40f, 18f), "Go"))
            {
                int gi;
                // Go selects the typed id only if the probe found it, then scrolls so the row sits
                // about 60 units below the top of the list.
                if (int.TryParse(m_findField, out gi) && VanillaExists(gi)) { SelectVanilla(gi); m_scrollList.y = Mathf.Max(0f, IndexOfVanilla(gi) * 22f - 60f); }
                else SetStatus("ES id not found: " + m_findField);
            }
            y += 22f;
        }

        float rowH = 22f;
        Rect viewR = new Rect(m_listRect.x, y, kListW, m_listRect.yMax - y - 4f);
        int count = m_leftTab == 0 ? CustomEffects.Count : m_esIds.Count;
        Rect content = new Rect(0f, 0f, 220f, Mathf.Max(count * rowH, viewR.height));
        m_scrollList = PriteLioScrollWheel.Begin(viewR, m_scrollList, content);
        // Visible row range with one row of margin each way. Scrolled to 110 with a 300-unit view
        // and 22-unit rows, first = max(0, 5 - 1) = 4 and last = min(count - 1, 410 / 22 + 1) =
        // 19.
        int first = Mathf.Max(0, (int)(m_scrollList.y / rowH) - 1);
        int last = Mathf.Min(count - 1, (int)((m_scrollList.y + viewR.height) / rowH) + 1);

        if (m_leftTab == 0)
        {
            List<int> ids = CustomEffects.GetIds();
            // Rows follow the order GetIds returns, and a row whose definition is no longer found
            // is skipped.
            for (int i = first; i <= last && i < ids.Count; i++)
            {
                CustomEffects.EffectDef d = CustomEffects.GetDef(ids[i]);
                if (d == null) continue;
                float rowY = i * rowH;
                GUI.color = (m_cur != null && m_cur.id == d.id) ? Color.cyan : Color.white;
                string label = d.id + "  " + d.name + (VanillaExists(d.id) ? "  [override]" : "");
                if (GUI.Button(new Rect(4f, rowY, kListW - 56f, rowH - 2f), label)) Select(d);
                GUI.color = Color.white;
                if (GUI.Button(new Rect(kListW - 48f, rowY, 26f, rowH - 2f), "X"))
                {
                    CustomEffects.RemoveDef(d.id);
                    // Deleting the selected definition also drops the preview; the change stays in
                    // memory until Save.
                    if (m_cur == d) { m_cur = null; KillPreview(); }
                    m_unsaved = true;
                    SetStatus("deleted def " + d.id + " (press Save to persist)");
                }
            }
        }
        else
        {
            for (int i = first; i <= last && i < m_esIds.Count; i++)
            {
                int esId = m_esIds[i];
                float rowY = i * rowH;
                bool sel = m_selVanilla == esId && m_cur == null;
                bool overridden = CustomEffects.Has(esId);
                GUI.color = sel ? Color.cyan : (overridden ? new Color(1f, 0.8f, 0.4f) : Color.white);
                string label = "ES " + esId + (overridden ? "  (overridden)" : "");
                if (GUI.Button(new Rect(4f, rowY, kListW - 70f, rowH - 2f), label)) SelectVanilla(esId);
                GUI.color = Color.white;
                if (GUI.Button(new Rect(kListW - 62f, rowY, 40f, rowH - 2f), "edit"))
                {
                    // Edit opens the existing override when one exists; otherwise it imports the
                    // game effect under its own id, creating an override.
                    if (overridden) { Select(CustomEffects.GetDef(esId)); m_leftTab = 0; }
                    else ImportVanilla(esId, esId);
                }
            }
        }
        GUI.EndScrollView();
    }

    /// <summary>
    /// Moves the selection one step through the probed list, clamped at both ends with no wrap.
    /// With nothing selected the index starts at -1, so either direction selects the first effect.
    /// The list is scrolled so the row sits about 80 units below the top.
    /// </summary>
    void StepVanilla(int dir)
    {
        if (m_esIds.Count == 0) return;
        int idx = m_selVanilla >= 0 ? IndexOfVanilla(m_selVanilla) : -1;
        idx = Mathf.Clamp(idx + dir, 0, m_esIds.Count - 1);
        m_leftTab = 1;
        SelectVanilla(m_esIds[idx]);
        m_scrollList.y = Mathf.Max(0f, idx * 22f - 80f);
    }

    /// <summary>
    /// Binary search over m_esIds, valid because the probe appended ids in ascending order; with an
    /// empty list hi is -1 and the loop never runs.
    /// </summary>
    bool VanillaExists(int id)
    {
        int lo = 0, hi = m_esIds.Count - 1;
        while (lo <= hi)
        {
            int mid = (lo + hi) / 2;
            if (m_esIds[mid] == id) return true;
            if (m_esIds[mid] < id) lo = mid + 1; else hi = mid - 1;
        }
        return false;
    }

    /// <summary>
    /// Same binary search as VanillaExists, returning the list position or -1 when the id was not
    /// probed.
    /// </summary>
    int IndexOfVanilla(int id)
    {
        int lo = 0, hi = m_esIds.Count - 1;
        while (lo <= hi)
        {
            int mid = (lo + hi) / 2;
            if (m_esIds[mid] == id) return mid;
            if (m_esIds[mid] < id) lo = mid + 1; else hi = mid - 1;
        }
        return -1;
    }

    /// <summary>
    /// Right panel for a selected game effect: the timeline plus either an edit-in-place button or
    /// a button opening the existing override, and a copy-as-new import that uses the next free id
    /// and leaves the game effect untouched.
    /// </summary>
    void DrawVanillaPanel()
    {
        float top = m_toolbarRect.yMax + 2f;
        m_inspRect = new Rect(m_virtW - kUiW, top, kUiW, 218f);
        GUI.color = new Color(0.10f, 0.12f, 0.16f, 0.94f);
        GUI.Box(m_inspRect, "");
        GUI.color = Color.white;
        float x = m_inspRect.x + 10f, y = m_inspRect.y + 8f;
        float w = kUiW - 20f;
        GUI.Label(new Rect(x, y, w, 18f), "GAME EFFECT  ES " + m_selVanilla + "  (playing in preview)");
        y += 24f;
        DrawTimelineRow(x, ref y, w);
        if (!CustomEffects.Has(m_selVanilla))
        {
            if (GUI.Button(new Rect(x, y, w, 30f), "EDIT THIS EFFECT")) ImportVanilla(m_selVanilla, m_selVanilla);
            y += 34f;
            GUI.Label(new Rect(x, y, w, 34f), "Your changes will REPLACE this effect\neverywhere in the game (after Save).");
            y += 38f;
        }
        else
        {
            if (GUI.Button(new Rect(x, y, w, 30f), "OPEN MY OVERRIDE")) { Select(CustomEffects.GetDef(m_selVanilla)); m_leftTab = 0; }
            y += 34f;
            GUI.Label(new Rect(x, y, w, 18f), "This effect is already overridden by you.");
            y += 22f;
            y += 16f;
        }
        if (GUI.Button(new Rect(x, y, w, 24f), "Copy as NEW effect (original untouched)")) ImportVanilla(m_selVanilla, NextFreeId());
    }

    /// <summary>
    /// Builds a definition from a game effect under targetId, registers it, marks the session
    /// unsaved and selects it; the same id as the source makes an override, any other id a new
    /// effect. A failed build leaves the selection unchanged.
    /// </summary>
    void ImportVanilla(int esId, int targetId)
    {
        CustomEffects.EffectDef d = BuildDefFromEs(esId, targetId);
        if (d == null) return;
        CustomEffects.SetDef(d);
        m_simpleMode = true;
        m_leftTab = 0;
        m_unsaved = true;
        Select(d);
        SetStatus("ES[" + esId + "] -> editable effect id " + targetId + (targetId == esId ? " (OVERRIDE)" : " (new copy)"));
    }

    /// <summary>
    /// Fallback right panel, shown when no custom definition is selected and no game effect is
    /// selected on the Game tab.
    /// </summary>
    void DrawWelcomePanel()
    {
        float top = m_toolbarRect.yMax + 2f;
        m_inspRect = new Rect(m_virtW - kUiW, top, kUiW, 190f);
        GUI.color = new Color(0.10f, 0.12f, 0.16f, 0.94f);
        GUI.Box(m_inspRect, "");
        GUI.color = Color.white;
        float x = m_inspRect.x + 10f, y = m_inspRect.y + 8f;
        GUI.Label(new Rect(x, y, 340f, 18f), "HOW TO USE");
        y += 22f;
        GUI.Label(new Rect(x, y, 340f, 150f),
            "1. Open the Game list, click an effect to watch it.\n" +
            "   (< prev / next > or arrow keys to browse fast)\n" +
            "2. Press its \"edit\" button to change it — your version\n" +
            "   replaces it everywhere in the game after Save.\n" +
            "3. Or press New for a fresh effect (Fire, Smoke, ...).\n" +
            "4. Adjust size/speed/amount/color, then SAVE.\n" +
            "5. In game: /ceff <id> spawns any effect for testing.");
    }

    /// <summary>
    /// Right inspector for m_cur inside a scroll view: a Simple/Advanced switch and the timeline,
    /// then either the simple panel or definition fields, the layer bar and the selected layer's
    /// panel.
    /// </summary>
    void DrawInspector()
    {
        float top = m_toolbarRect.yMax + 2f;
        float h = m_virtH - top - 30f;
        m_inspRect = new Rect(m_virtW - kUiW, top, kUiW, h);
        GUI.color = new Color(0.10f, 0.12f, 0.16f, 0.94f);
        GUI.Box(m_inspRect, "");
        GUI.color = Color.white;

        CustomEffects.EffectDef d = m_cur;
        float x = 8f;
        float bw = 324f;
        float y;
        Rect viewR = new Rect(m_inspRect.x, m_inspRect.y, kUiW, h);
        // Scroll content height: a fixed 530 in simple mode, otherwise 400 plus LayerPanelHeight's
        // estimate for the selected layer.
        float contentH = m_simpleMode ? 530f : 400f + (d.layers.Count > 0 ? LayerPanelHeight(CurLayer()) : 0f);
        m_scrollInsp = PriteLioScrollWheel.Begin(viewR, m_scrollInsp, new Rect(0, 0, 340f, contentH));

        y = 6f;
        GUI.color = m_simpleMode ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x, y, 90f, 20f), "Simple")) m_simpleMode = true;
        GUI.color = !m_simpleMode ? Color.cyan : Color.white;
        if (GUI.Button(new Rect(x + 94f, y, 90f, 20f), "Advanced")) m_simpleMode = false;
        GUI.color = Color.white;
        y += 26f;
        DrawTimelineRow(x, ref y, bw);

        if (m_simpleMode)
        {
            DrawSimplePanel(d, x, ref y, bw);
            GUI.EndScrollView();
            return;
        }

        GUI.Label(new Rect(x, y, bw, 18f), "EFFECT  id " + d.id + "  —  " + d.name);
        y += 20f;
        GUI.Label(new Rect(x, y, 24f, 18f), "id:");
        m_idField = GUI.TextField(new Rect(x + 26f, y, 56f, 18f), m_idField, 6);
        int nid;
        // The id change needs a parseable, different id. A taken id is refused with a status
        // message; otherwise the definition is removed under its old id and registered under the
        // new one, which overrides a game effect if one has that id.
        if (GUI.Button(new Rect(x + 86f, y, 78f, 18f), "change id") && int.TryParse(m_idField, out nid) && nid != d.id)
        {
            if (CustomEffects.Has(nid)) SetStatus("id " + nid + " already exists");
            else { CustomEffects.RemoveDef(d.id); d.id = nid; CustomEffects.SetDef(d); Touch(); SetStatus("id -> " + nid + (VanillaExists(nid) ? " (vanilla OVERRIDE)" : "")); }
        }
        GUI.Label(new Rect(x + 170f, y, 40f, 18f), "name:");
        string nm = GUI.TextField(new Rect(x + 210f, y, bw - 210f, 18f), d.name ?? "", 32);
        if (nm != d.name) { d.name = nm; }
        y += 22f;

        bool loop = d.maxTimer < 0f;
        bool loopNow = GUI.Toggle(new Rect(x, y, 60f, 18f), loop, " loop");
        // Cycle length is the magnitude of maxTimer, with values under 0.01 treated as 1 s, so
        // toggling loop on a zero timer gives -1.
        float cycle = Mathf.Abs(d.maxTimer) < 0.01f ? 1f : Mathf.Abs(d.maxTimer);
        if (loopNow != loop) { d.maxTimer = loopNow ? -cycle : cycle; Touch(); }
        float nc = FloatRow(x + 62f, ref y, bw - 62f, "cycle(s)", cycle, 0.1f, 20f);
        // The slider sets the magnitude and keeps the sign, so changing the cycle never switches
        // looping on or off.
        if (nc != cycle) { d.maxTimer = d.maxTimer < 0f ? -nc : nc; Touch(); }
        float nl = FloatRow(x, ref y, bw, "linger(s)", d.longestLife, 0f, 10f);
        if (nl != d.longestLife) { d.longestLife = nl; Touch(); }
        // Shown only when the definition takes its mesh from a game effect; remove sets nifFrom to
        // 0.
        if (d.nifFrom > 0)
        {
            GUI.Label(new Rect(x, y, bw - 60f, 18f), "nif mesh: from ES[" + d.nifFrom + "]");
            if (GUI.Button(new Rect(x + bw - 56f, y, 56f, 18f), "remove")) { d.nifFrom = 0; Touch(); }
            y += 22f;
        }
        y += 4f;

        GUI.Label(new Rect(x, y, 60f, 18f), "layers:");
        float lx = x + 50f;
        for (int i = 0; i < d.layers.Count; i++)
        {
            GUI.color = (i == m_curLayer) ? Color.cyan : Color.white;
            if (GUI.Button(new Rect(lx, y, 30f, 18f), "L" + i)) m_curLayer = i;
            lx += 32f;
            // Layer buttons wrap to a new row once they pass 100 units short of the panel's right
            // edge.
            if (lx > x + bw - 100f) { lx = x + 50f; y += 20f; }
        }
        GUI.color = Color.white;
        // Add and dup both stop at 12 layers; a new layer gets one on-key at t 0, like template
        // layers.
        if (GUI.Button(new Rect(lx, y, 24f, 18f), "+") && d.layers.Count < 12)
        {
            CustomEffects.LayerDef L = new CustomEffects.LayerDef();
            L.name = "layer" + d.layers.Count;
            L.keys.Add(new CustomEffects.KeyDef(0f, Vector3.zero, true));
            d.layers.Add(L); m_curLayer = d.layers.Count - 1; Touch();
        }
        if (GUI.Button(new Rect(lx + 26f, y, 34f, 18f), "dup") && d.layers.Count > 0 && d.layers.Count < 12)
        {
            d.layers.Add(CloneLayer(CurLayer())); m_curLayer = d.layers.Count - 1; Touch();
        }
        if (GUI.Button(new Rect(lx + 62f, y, 24f, 18f), "-") && d.layers.Count > 0)
        {
            d.layers.RemoveAt(m_curLayer);
            // After removing the last layer the selection moves to the new last one, or 0 when
            // none remain.
            if (m_curLayer >= d.layers.Count) m_curLayer = Mathf.Max(0, d.layers.Count - 1);
            Touch();
        }
        y += 24f;

        if (d.layers.Count > 0) DrawLayerPanel(CurLayer(), x, ref y, bw);
        GUI.EndScrollView();
    }

    /// <summary>
    /// Returns the selected layer or null when there is none, resetting an out-of-range index to 0
    /// instead of throwing.
    /// </summary>
    CustomEffects.LayerDef CurLayer()
    {
        if (m_cur == null || m_cur.layers.Count == 0) return null;
        if (m_curLayer >= m_cur.layers.Count) m_curLayer = 0;
        return m_cur.layers[m_curLayer];
    }

    void DrawTimelineRow(float x, ref float y, float w)
    {
        float cycle = 6f;
        // Slider range: a one-shot definition spans emission time plus lifetime, a looping one its
        // cycle, and anything under 0.2 s, including no selection, falls back to 6 s. A Burst
        // template gives 0.6 + 1.0 = 1.6 s.
        if (m_cur != null) cycle = m_cur.maxTimer > 0f ? m_cur.maxTimer + m_cur.longestLife : Mathf.Abs(m_cur.maxTimer);
        if (cycle < 0.2f) cycle = 6f;
        float now = m_previewGo != null ? Time.time - m_spawnTime : 0f;
        bool frozen = Time.timeScale == 0f;
        GUI.Label(new Rect(x, y, w, 16f), "TIMELINE  t = " + now.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "s" + (frozen ? "   [FROZEN]" : ""));
        y += 18f;
        // While a scrub is pending the slider shows the target, while frozen the freeze time,
        // otherwise the live elapsed time; a change over 0.01 starts the debounce that Update
        // finishes.
        float value = m_scrubChangedAt > 0f ? m_freezeTarget : (m_freezeAt >= 0f ? m_freezeAt : now);
        float shown = Mathf.Min(value, cycle);
        float ns = GUI.HorizontalSlider(new Rect(x, y + 4f, w - 116f, 12f), shown, 0f, cycle);
        if (Mathf.Abs(ns - shown) > 0.01f) { m_freezeTarget = ns; m_scrubChangedAt = Time.realtimeSinceStartup; }
        GUI.Label(new Rect(x + w - 110f, y, 44f, 18f), value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        // The button offers Resume while paused or while a freeze point is set, and clearing both
        // there lets the preview run on; Freeze only pauses time and sets no freeze point.
        bool step = frozen || m_freezeAt >= 0f;
        if (GUI.Button(new Rect(x + w - 62f, y - 2f, 62f, 18f), step ? "Resume" : "Freeze"))
        {
            if (step) { m_freezeAt = -1f; Time.timeScale = 1f; }
            else { Time.timeScale = 0f; }
        }
        y += 24f;
    }

    // ---------- simple panel (default view for end users) ----------
    void DrawSimplePanel(CustomEffects.EffectDef d, float x, ref float y, float w)
    {
        GUI.Label(new Rect(x, y, 42f, 18f), "name:");
        string nm = GUI.TextField(new Rect(x + 44f, y, w - 44f, 18f), d.name ?? "", 32);
        if (nm != d.name) { d.name = nm; }
        y += 22f;

        GUI.Label(new Rect(x, y, w, 16f), "id " + d.id + (VanillaExists(d.id) ? "   (overrides the game effect)" : "   (new effect)"));
        y += 20f;

        GUI.color = m_unsaved ? Color.yellow : Color.white;
        if (GUI.Button(new Rect(x, y, w, 30f), m_unsaved ? "SAVE ALL   (Ctrl+S)  — unsaved changes!" : "SAVE ALL   (Ctrl+S)")) Save();
        GUI.color = Color.white;
        y += 38f;

        GUI.Label(new Rect(x, y, w, 18f), "— QUICK ADJUST —"); y += 20f;
        float ns = FloatRow(x, ref y, w, "size", d.scale, 0.1f, 4f);
        if (ns != d.scale) { d.scale = ns; Touch(); }
        float nsp = FloatRow(x, ref y, w, "speed", d.speedMul, 0.1f, 4f);
        if (nsp != d.speedMul) { d.speedMul = nsp; Touch(); }
        float nam = FloatRow(x, ref y, w, "amount", d.amountMul, 0.1f, 4f);
        if (nam != d.amountMul) { d.amountMul = nam; Touch(); }

        // Same loop and cycle logic as the advanced inspector, with the slider labelled "duration"
        // for one-shot definitions.
        bool loop = d.maxTimer < 0f;
        bool loopNow = GUI.Toggle(new Rect(x, y, 60f, 18f), loop, " loop");
        float cycle = Mathf.Abs(d.maxTimer) < 0.01f ? 1f : Mathf.Abs(d.maxTimer);
        if (loopNow != loop) { d.maxTimer = loopNow ? -cycle : cycle; Touch(); }
        float nc = FloatRow(x + 62f, ref y, w - 62f, loop ? "cycle(s)" : "duration", cycle, 0.1f, 20f);
        if (nc != cycle) { d.maxTimer = d.maxTimer < 0f ? -nc : nc; Touch(); }

        // Whole-effect recolor is shown as on when layer 0 has a tint; toggling writes a white,
        // opaque tint to every layer or clears all tints.
        bool tinted = d.layers.Count > 0 && d.layers[0].tint != null;
        bool tintNow = GUI.Toggle(new Rect(x, y, w, 18f), tinted, " recolor whole effect");
        if (tintNow != tinted)
        {
            for (int i = 0; i < d.layers.Count; i++) d.layers[i].tint = tintNow ? new[] { 1f, 1f, 1f, 1f } : null;
            Touch();
            tinted = tintNow;
        }
        y += 20f;
        if (tinted && d.layers.Count > 0 && d.layers[0].tint != null)
        {
            float sx = x;
            for (int i = 0; i < kSwatches.Length; i++)
            {
                GUI.color = kSwatches[i];
                if (GUI.Button(new Rect(sx, y, 26f, 18f), ""))
                {
                    // A swatch replaces the RGB of every tinted layer and keeps each layer's own
                    // alpha, or 1 when its tint has no fourth entry.
                    for (int j = 0; j < d.layers.Count; j++)
                        if (d.layers[j].tint != null)
                            d.layers[j].tint = new[] { kSwatches[i].r, kSwatches[i].g, kSwatches[i].b,
                                d.layers[j].tint.Length > 3 ? d.layers[j].tint[3] : 1f };
                    Touch();
                }
                sx += 29f;
            }
            GUI.color = Color.white;
            y += 22f;
            float[] c = d.layers[0].tint;
            Color col = new Color(c[0], c[1], c[2], 1f);
            // The colour and alpha rows start from layer 0's tint and, on any change, write the
            // same four values to every tinted layer.
            bool colChanged = ColorRow(x, ref y, w, "color", ref col);
            float a = c.Length > 3 ? c[3] : 1f;
            float na = FloatRow(x, ref y, w, "alpha", a, 0f, 1f);
            if (colChanged || na != a)
            {
                for (int j = 0; j < d.layers.Count; j++)
                    if (d.layers[j].tint != null) d.layers[j].tint = new[] { col.r, col.g, col.b, na };
                Touch();
            }
        }

        // texture shape: only meaningful for self-rendered layers
        bool anySelf = false;
        string shape = "";
        // The highlighted shape is the first self-drawn layer's; a shape button writes to all
        // self-drawn layers and leaves es and ffr layers alone.
        for (int i = 0; i < d.layers.Count; i++)
            if (d.layers[i].matSrc == "self") { anySelf = true; if (shape.Length == 0) shape = d.layers[i].texProc ?? ""; }
        if (anySelf)
        {
            GUI.Label(new Rect(x, y, 56f, 18f), "texture:");
            float bx = x + 58f;
            for (int i = 0; i < kProcNames.Length; i++)
            {
                GUI.color = shape == kProcNames[i] ? Color.cyan : Color.white;
                if (GUI.Button(new Rect(bx, y, 50f, 17f), kProcNames[i]))
                {
                    for (int j = 0; j < d.layers.Count; j++) if (d.layers[j].matSrc == "self") d.layers[j].texProc = kProcNames[i];
                    Touch();
                }
                bx += 52f;
            }
            GUI.color = Color.white;
            y += 22f;
        }

        y += 6f;
        GUI.Label(new Rect(x, y, w, 34f), d.layers.Count + " layer(s). Advanced = per-layer emission,\nmaterials, color-over-life and movement keys.");
        y += 38f;
    }

    // ---------- layer panel (advanced view) ----------
    float LayerPanelHeight(CustomEffects.LayerDef L)
    {
        // Height estimate for scrolling: a fixed base, 370 more when the layer has an animator,
        // and a header, 22 per key and a footer; with an animator and 2 keys, 780 + 370 + 30 + 44
        // + 24 = 1248.
        if (L == null) return 0f;
        float h = 780f;
        if (L.anim != null) h += 370f;
        h += 30f + L.keys.Count * 22f + 24f;
        return h;
    }

    /// <summary>
    /// Advanced per-layer editor drawn in sections (emission, render, material, tint, animator,
    /// keys); every control that changes the layer calls Touch, directly or through the T helpers.
    /// </summary>
    void DrawLayerPanel(CustomEffects.LayerDef L, float x, ref float y, float w)
    {
        if (L == null) return;
        GUI.Label(new Rect(x, y, w, 18f), "— EMISSION —"); y += 20f;
        float bx = x;
        for (int i = 0; i < kGenNames.Length; i++)
        {
            GUI.color = L.gen == i ? Color.cyan : Color.white;
            // Choosing a generator sets the trail flag exactly when index 12 is picked; five
            // buttons per row.
            if (GUI.Button(new Rect(bx, y, 62f, 17f), kGenNames[i])) { L.gen = i; L.trail = (i == 12); Touch(); }
            bx += 64f;
            if ((i + 1) % 5 == 0) { bx = x; y += 19f; }
        }
        GUI.color = Color.white;
        y += 22f;
        // FloatRowT hands back the old value unless the slider moved, so these assignments leave
        // fields untouched on an idle frame.
        L.count = FloatRowT(x, ref y, w, "count/gen", L.count, 0f, 30f);
        L.rate = FloatRowT(x, ref y, w, "gens/sec", L.rate, 0f, 60f);
        L.life = FloatRowT(x, ref y, w, "life (s)", L.life, 0.05f, 10f);
        L.size = FloatRowT(x, ref y, w, "size", L.size, 0.01f, 10f);
        L.rndPos = FloatRowT(x, ref y, w, "rnd pos", L.rndPos, 0f, 10f);
        L.rndAng = FloatRowT(x, ref y, w, "rnd angle", L.rndAng, 0f, 1f);
        L.rndVel = FloatRowT(x, ref y, w, "rnd vel", L.rndVel, 0f, 1f);
        Vec3RowT(x, ref y, w, "velocity", ref L.vel, 20f);
        Vec3RowT(x, ref y, w, "plane/donut", ref L.plane, 20f);
        bool wsp = GUI.Toggle(new Rect(x, y, w, 18f), L.useWorldSpace, " simulate in world space");
        if (wsp != L.useWorldSpace) { L.useWorldSpace = wsp; Touch(); }
        y += 22f;

        GUI.Label(new Rect(x, y, w, 18f), "— RENDER —"); y += 20f;
        bx = x;
        for (int i = 0; i < kModeVals.Length; i++)
        {
            GUI.color = L.renderMode == kModeVals[i] ? Color.cyan : Color.white;
            if (GUI.Button(new Rect(bx, y, 62f, 17f), kModeNames[i])) { L.renderMode = kModeVals[i]; Touch(); }
            bx += 64f;
        }
        GUI.color = Color.white;
        y += 21f;
        // Length and velocity scale rows appear only for render mode 3, the value behind the
        // "Stretch" button.
        if (L.renderMode == 3) // Stretch
        {
            L.lengthScale = FloatRowT(x, ref y, w, "len scale", L.lengthScale, 0f, 10f);
            L.velocityScale = FloatRowT(x, ref y, w, "vel scale", L.velocityScale, 0f, 3f);
        }
        // UV tile counts are edited through the float slider and truncated to int, so 3.9 becomes
        // 3.
        int ux = (int)FloatRowT(x, ref y, w, "uv tiles x", L.uvx, 1f, 16f);
        int uy = (int)FloatRowT(x, ref y, w, "uv tiles y", L.uvy, 1f, 16f);
        if (ux != L.uvx || uy != L.uvy) { L.uvx = ux; L.uvy = uy; Touch(); }
        L.uvcycles = FloatRowT(x, ref y, w, "uv cycles", L.uvcycles, 0f, 16f);

        GUI.Label(new Rect(x, y, w, 18f), "— MATERIAL —"); y += 20f;
        string[] srcs = { "self", "es", "ffr" };
        bx = x;
        for (int i = 0; i < srcs.Length; i++)
        {
            GUI.color = L.matSrc == srcs[i] ? Color.cyan : Color.white;
            if (GUI.Button(new Rect(bx, y, 52f, 17f), srcs[i])) { L.matSrc = srcs[i]; Touch(); }
            bx += 54f;
        }
        GUI.color = Color.white;
        y += 21f;
        // Each material source shows its own fields: blend and procedural shape for self, effect
        // id and child index for es, a material name for the third.
        if (L.matSrc == "self")
        {
            GUI.Label(new Rect(x, y, 44f, 18f), "blend:");
            GUI.color = L.blend != "alpha" ? Color.cyan : Color.white;
            if (GUI.Button(new Rect(x + 46f, y, 56f, 17f), "additive")) { L.blend = "add"; Touch(); }
            GUI.color = L.blend == "alpha" ? Color.cyan : Color.white;
            if (GUI.Button(new Rect(x + 104f, y, 52f, 17f), "alpha")) { L.blend = "alpha"; Touch(); }
            GUI.color = Color.white;
            y += 21f;
            GUI.Label(new Rect(x, y, 44f, 18f), "shape:");
            float sx = x + 46f;
            for (int i = 0; i < kProcNames.Length; i++)
            {
                GUI.color = L.texProc == kProcNames[i] ? Color.cyan : Color.white;
                if (GUI.Button(new Rect(sx, y, 50f, 17f), kProcNames[i])) { L.texProc = kProcNames[i]; Touch(); }
                sx += 52f;
            }
            GUI.color = Color.white;
            y += 21f;
        }
        else if (L.matSrc == "es")
        {
            GUI.Label(new Rect(x, y, 72f, 18f), "from ES id:");
            // The es fields are read back through the float field and truncated to int.
            int nid = (int)SmallFloatField(x + 74f, y, 52f, L.matId);
            GUI.Label(new Rect(x + 132f, y, 60f, 18f), "child idx:");
            int nch = (int)SmallFloatField(x + 194f, y, 36f, L.matChild);
            if (nid != L.matId || nch != L.matChild) { L.matId = nid; L.matChild = nch; Touch(); }
            y += 20f;
            GUI.Label(new Rect(x, y, w, 16f), "(material = that effect's nth rendered layer)");
            y += 18f;
        }
        else
        {
            GUI.Label(new Rect(x, y, 76f, 18f), "FFR mat adı:");
            string nm = GUI.TextField(new Rect(x + 78f, y, w - 78f, 18f), L.matName ?? "", 48);
            if (nm != L.matName) { L.matName = nm; Touch(); }
            y += 22f;
        }
        // A tint is a four-entry RGBA array or null; turning it on starts at opaque white.
        bool tinted = L.tint != null;
        bool ntint = GUI.Toggle(new Rect(x, y, 70f, 18f), tinted, " tint");
        if (ntint != tinted) { L.tint = ntint ? new[] { 1f, 1f, 1f, 1f } : null; Touch(); }
        y += 20f;
        if (L.tint != null)
        {
            Color c = new Color(L.tint[0], L.tint[1], L.tint[2], 1f);
            if (ColorRow(x, ref y, w, "tint", ref c)) { L.tint[0] = c.r; L.tint[1] = c.g; L.tint[2] = c.b; Touch(); }
            float na = FloatRow(x, ref y, w, "alpha", L.tint[3], 0f, 1f);
            if (na != L.tint[3]) { L.tint[3] = na; Touch(); }
        }

        // Enabling the animator seeds five colours fading to transparent at the end; disabling
        // drops the whole AnimDef, colours included.
        bool hasAnim = L.anim != null;
        bool wantAnim = GUI.Toggle(new Rect(x, y, w, 18f), hasAnim, " color-over-life / forces (ParticleAnimator)");
        if (wantAnim != hasAnim)
        {
            if (wantAnim)
            {
                CustomEffects.AnimDef A = new CustomEffects.AnimDef();
                A.colors = new[] { Color.white, Color.white, Color.white, new Color(1, 1, 1, 0.5f), new Color(1, 1, 1, 0) };
                L.anim = A;
            }
            else L.anim = null;
            Touch();
        }
        y += 22f;
        if (L.anim != null)
        {
            CustomEffects.AnimDef A = L.anim;
            // The editor always works on exactly five colours, replacing a missing or
            // different-length array with five white ones before drawing.
            if (A.colors == null || A.colors.Length != 5) A.colors = new[] { Color.white, Color.white, Color.white, Color.white, Color.white };
            for (int i = 0; i < 5; i++)
            {
                Color c = A.colors[i];
                bool ch = ColorRow(x, ref y, w, "c" + i, ref c);
                float na = FloatRow(x, ref y, w, "  a" + i, c.a, 0f, 1f);
                if (na != c.a) { c.a = na; ch = true; }
                if (ch) { A.colors[i] = c; Touch(); }
            }
            Vec3RowT(x, ref y, w, "force", ref A.force, 20f);
            A.sizeGrow = FloatRowT(x, ref y, w, "size grow", A.sizeGrow, -3f, 5f);
            A.damping = FloatRowT(x, ref y, w, "damping", A.damping, 0.3f, 1f);
        }

        GUI.Label(new Rect(x, y, w - 60f, 18f), "— TIMELINE — (t 0..1 of cycle)");
        if (GUI.Button(new Rect(x + w - 56f, y, 56f, 18f), "+ key"))
        {
            // A new key copies the last key's position and on flag at 0.25 later, capped at 1, so
            // after a key at 0.9 the new one sits at 1.0.
            CustomEffects.KeyDef last = L.keys.Count > 0 ? L.keys[L.keys.Count - 1] : new CustomEffects.KeyDef(0f, Vector3.zero, true);
            L.keys.Add(new CustomEffects.KeyDef(Mathf.Min(1f, last.t + 0.25f), last.p, last.on)); Touch();
        }
        y += 22f;
        // Keys are edited in list order; the code does not sort them by time.
        for (int i = 0; i < L.keys.Count; i++)
        {
            CustomEffects.KeyDef k = L.keys[i];
            float nt = GUI.HorizontalSlider(new Rect(x, y + 4f, 70f, 12f), k.t, 0f, 1f);
            if (Mathf.Abs(nt - k.t) > 0.004f) { k.t = nt; Touch(); }
            GUI.Label(new Rect(x + 72f, y, 34f, 18f), k.t.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            Vector3 np = k.p;
            np.x = SmallFloatField(x + 108f, y, 42f, np.x);
            np.y = SmallFloatField(x + 152f, y, 42f, np.y);
            np.z = SmallFloatField(x + 196f, y, 42f, np.z);
            if (np != k.p) { k.p = np; Touch(); }
            bool on = GUI.Toggle(new Rect(x + 242f, y, 42f, 18f), k.on, " on");
            if (on != k.on) { k.on = on; Touch(); }
            // The last remaining key cannot be removed; after a removal the loop breaks because
            // later indices have shifted.
            if (GUI.Button(new Rect(x + w - 24f, y, 24f, 17f), "-") && L.keys.Count > 1) { L.keys.RemoveAt(i); Touch(); break; }
            y += 22f;
        }
        y += 8f;
    }

    // ---------- helpers ----------
    CustomEffects.LayerDef CloneLayer(CustomEffects.LayerDef s)
    {
        // Deep-copies a layer with a "+" name suffix: tint, animator colours and keys are new
        // objects, while the curve and tile arrays are assigned, so the clone shares them with the
        // source.
        CustomEffects.LayerDef L = new CustomEffects.LayerDef();
        L.name = s.name + "+"; L.gen = s.gen; L.count = s.count; L.rate = s.rate; L.life = s.life; L.size = s.size;
        L.vel = s.vel; L.plane = s.plane; L.rndPos = s.rndPos; L.rndAng = s.rndAng; L.rndVel = s.rndVel; L.rndTime = s.rndTime;
        L.useWorldSpace = s.useWorldSpace; L.engineEmit = s.engineEmit;
        L.minEmission = s.minEmission; L.maxEmission = s.maxEmission; L.emitterVelScale = s.emitterVelScale;
        L.worldVel = s.worldVel; L.localVel = s.localVel; L.rndVel3 = s.rndVel3;
        L.minSize = s.minSize; L.maxSize = s.maxSize; L.minEnergy = s.minEnergy; L.maxEnergy = s.maxEnergy;
        L.renderMode = s.renderMode; L.lengthScale = s.lengthScale; L.velocityScale = s.velocityScale; L.maxParticleSize = s.maxParticleSize;
        L.uvx = s.uvx; L.uvy = s.uvy; L.uvcycles = s.uvcycles;
        L.widthCurve = s.widthCurve; L.heightCurve = s.heightCurve; L.rotationCurve = s.rotationCurve;
        L.tiles = s.tiles; L.matSrc = s.matSrc; L.matId = s.matId; L.matChild = s.matChild; L.matName = s.matName;
        L.blend = s.blend; L.texProc = s.texProc;
        L.tint = s.tint != null ? (float[])s.tint.Clone() : null;
        if (s.anim != null)
        {
            CustomEffects.AnimDef A = new CustomEffects.AnimDef();
            A.animColor = s.anim.animColor; A.colors = s.anim.colors != null ? (Color[])s.anim.colors.Clone() : null;
            A.force = s.anim.force; A.rndForce = s.anim.rndForce; A.sizeGrow = s.anim.sizeGrow; A.damping = s.anim.damping;
            A.autodestruct = s.anim.autodestruct; A.worldRotAxis = s.anim.worldRotAxis; A.localRotAxis = s.anim.localRotAxis;
            L.anim = A;
        }
        L.trail = s.trail;
        for (int i = 0; i < s.keys.Count; i++) L.keys.Add(new CustomEffects.KeyDef(s.keys[i].t, s.keys[i].p, s.keys[i].on));
        return L;
    }

    /// <summary>
    /// Marks an edit: dirty plus timestamp drive PumpPreview's 0.15 s debounced re-register and
    /// respawn, and the unsaved flag drives the yellow Save buttons.
    /// </summary>
    void Touch()
    {
        m_dirty = true;
        m_dirtyAt = Time.realtimeSinceStartup;
        m_unsaved = true;
    }

    /// <summary>
    /// Shows a prefixed message in the status bar for the next 600 OnGUI calls and writes it to the
    /// log.
    /// </summary>
    void SetStatus(string s)
    {
        m_status = "[fx1] " + s;
        m_statusFrames = 600f;
        Debug.LogWarning("[FxEditor] " + s);
    }

    /// <summary>
    /// Label, slider and a three-decimal readout on one 22-unit row; returns the slider value and
    /// moves y down for the next row.
    /// </summary>
    float FloatRow(float x, ref float y, float w, string label, float v, float min, float max)
    {
        GUI.Label(new Rect(x, y, 78f, 18f), label);
        float nv = GUI.HorizontalSlider(new Rect(x + 80f, y + 5f, w - 138f, 12f), v, min, max);
        GUI.Label(new Rect(x + w - 52f, y, 52f, 18f), nv.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
        y += 22f;
        return nv;
    }

    /// <summary>
    /// Touching variant of FloatRow: a change over 0.0005 marks the edit and returns the new value,
    /// and anything smaller returns the original so rounding noise neither edits nor marks dirty.
    /// </summary>
    float FloatRowT(float x, ref float y, float w, string label, float v, float min, float max)
    {
        float nv = FloatRow(x, ref y, w, label, v, min, max);
        if (Mathf.Abs(nv - v) > 0.0005f) { Touch(); return nv; }
        return v;
    }

    /// <summary>
    /// Three text fields edit the vector in place through ref; Touch is called only when a
    /// component actually changed.
    /// </summary>
    void Vec3RowT(float x, ref float y, float w, string label, ref Vector3 v, float range)
    {
        GUI.Label(new Rect(x, y, 78f, 18f), label);
        Vector3 n = v;
        n.x = SmallFloatField(x + 80f, y, 54f, v.x);
        n.y = SmallFloatField(x + 138f, y, 54f, v.y);
        n.z = SmallFloatField(x + 196f, y, 54f, v.z);
        if (n != v) { v = n; Touch(); }
        y += 22f;
    }

    /// <summary>
    /// The field text is rebuilt from the value on every call, and text that fails to parse with
    /// invariant-culture rules returns the previous value, so "0,5" leaves the number unchanged.
    /// </summary>
    float SmallFloatField(float x, float y, float w, float v)
    {
        string s = GUI.TextField(new Rect(x, y, w, 18f), v.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture), 10);
        float r;
        return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : v;
    }

    /// <summary>
    /// Draws an opaque swatch and three RGB sliders, returns true only when a channel moved by more
    /// than 0.003, and writes the new RGB back while keeping the colour's alpha.
    /// </summary>
    bool ColorRow(float x, ref float y, float w, string label, ref Color c)
    {
        GUI.Label(new Rect(x, y, 34f, 18f), label);
        Color old = GUI.color;
        GUI.color = new Color(c.r, c.g, c.b, 1f);
        GUI.Box(new Rect(x + 36f, y, 18f, 16f), "");
        GUI.color = old;
        float seg = (w - 60f) / 3f;
        float r = GUI.HorizontalSlider(new Rect(x + 60f, y + 5f, seg - 4f, 12f), c.r, 0f, 1f);
        float g = GUI.HorizontalSlider(new Rect(x + 60f + seg, y + 5f, seg - 4f, 12f), c.g, 0f, 1f);
        float b = GUI.HorizontalSlider(new Rect(x + 60f + seg * 2f, y + 5f, seg - 4f, 12f), c.b, 0f, 1f);
        bool changed = Mathf.Abs(r - c.r) > 0.003f || Mathf.Abs(g - c.g) > 0.003f || Mathf.Abs(b - c.b) > 0.003f;
        c = new Color(r, g, b, c.a);
        y += 22f;
        return changed;
    }

    /// <summary>
    /// Procedural texture names offered for self-drawn layers and stored in LayerDef.texProc; the
    /// templates use blob, smoke and spark from this list.
    /// </summary>
    private static readonly string[] kProcNames = { "blob", "ring", "spark", "star", "smoke" };

    /// <summary>
    /// Nine preset colours for the simple panel's recolor buttons; only their RGB is used, since
    /// each layer keeps its own alpha.
    /// </summary>
    private static readonly UnityEngine.Color[] kSwatches = { UnityEngine.Color.white, new UnityEngine.Color(1f, 0.25f, 0.2f), new UnityEngine.Color(1f, 0.55f, 0.15f), new UnityEngine.Color(1f, 0.9f, 0.25f), new UnityEngine.Color(0.35f, 0.9f, 0.3f), new UnityEngine.Color(0.3f, 0.9f, 0.95f), new UnityEngine.Color(0.3f, 0.5f, 1f), new UnityEngine.Color(0.7f, 0.35f, 1f), new UnityEngine.Color(1f, 0.45f, 0.8f) };
}
