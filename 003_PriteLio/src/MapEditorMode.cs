/*
 * Runs a standalone map editor for the target dong, with its own camera and lighting rig and an
 * editable environment. Bootstrap is guarded by the static Active flag, so it creates its
 * persistent host object only once. Start then builds the editor camera, a GUI-only overlay
 * camera, a light, a Player-tagged object and a line material, hides the login UI and calls
 * BeginEditing last. Environment edits live in the m_env* fields, and UpdateEditorSkyFog pushes
 * them to weather, grading, post effects, glow, ambient light and the skybox on every call.
 * Presets, defaults and resets only write those fields; ApplyEnvLive and EnvResetAll also write
 * fog, sky and light back through DongLoader.SetDongColors, dividing the stored fog depth by 1.8.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MapEditorMode : CnBehaviour {

    public const int EditorLaunchType = 3;
    private Camera m_cam;
    private Camera m_overlayCam;
    private GameObject m_fakePlayer;
    private Skybox m_skybox;
    private Material m_skyMat;
    private Material m_fusionSkyMat;
    private bool m_skyReady;
    private GlowEffect m_glow;
    /// <summary>
    /// Shader source compiled in Start into a material whose shader becomes the glow's downsample
    /// shader; its single pass multiplies the texture by the constant _Color.
    /// </summary>
    private const string kGlowBlitShader = "Shader \"EdGlowBlit\" { Properties { _Color (\"C\", Color) = (1,1,1,1) _MainTex (\"\", RECT) = \"white\" {} } SubShader { Pass { ZTest Always Cull Off ZWrite Off Fog { Mode Off } SetTexture [_MainTex] { constantColor [_Color] combine constant * texture } } } Fallback off }";
    private bool m_showEnv;
    private bool m_envSet;
    private bool m_envInit;
    private int m_envWeather;
    private float m_envWSizeRand;
    private int m_envWTex;
    private bool m_envBloomSet;
    private bool m_envGradeSet;
    private float m_envGTintAmt;
    private float m_envGVig;
    private int m_envFxType;
    private bool m_envAmbLightSet;
    private Rect m_envRect;
    private float m_yaw;
    private float m_pitch;
    private bool m_testPlay;
    private GameObject m_testPlayer;
    private CharacterController m_testCC;
    private Transform m_testBody;
    private float m_testYaw;
    private Vector3 m_camSavedPos;
    private Quaternion m_camSavedRot;
    private const float kTestWalk = 16f;
    private const float kTestRun = 34f;
    private const float kTestGravity = 20f;
    private const float kTestJump = 9f;
    private Transform m_selected;
    private float m_rotStartAngle;
    private bool[] m_dragSkip;
    private Vector3 m_selLastPos;
    private Transform m_selDriftProp;
    private bool m_selDriven;
    private int m_dongDumpOffset;
    private Vector3 m_dragRotCenter;
    private bool m_nudging;
    private Material m_glMat;
    private bool m_textFocused;
    private bool m_terrainMode;
    private int m_terrainTool;
    private int m_brushType;
    private int m_brushShape;
    private float m_flattenTarget;
    private bool m_brushStroking;
    private bool m_brushArmed;
    private Transform m_hoverProp;
    private float m_swallowUntil;
    private float m_lastRealtime;
    private bool m_brushHitValid;
    private Terrain m_brushTerrain;
    private int m_paintLayer;
    private string[] m_layerNames;
    private Terrain m_layerTerrain;
    private bool m_paintGrid;
    private float m_terrainPixelError;
    private bool m_collisionMode;
    private int m_collCellCount;
    private int m_collShapeCount;
    private bool m_propsHidden;
    private bool m_shadowsOn;
    private bool m_pendingRepaintAll;
    private const int kTerrainUndoMax = 16;
    private Dictionary<Terrain, MapEditorMode.TerrainSnap> m_curStrokeSnaps;
    private Dictionary<long, byte> m_lmStrokeCells;
    private Dictionary<long, MapEditorMode.LmPend> m_lmPending;
    private List<MapEditorMode.LmEdit> m_curStrokeLm;
    private bool m_lmWhite;
    private Light m_terrLight;
    private int m_terrLightStep;
    private Terrain m_lmMulDirty;
    private float m_lmMulDirtyAt;
    private int m_grassLayer;
    private string[] m_grassNames;
    private Terrain m_grassTerrain;
    private bool m_showGrid;
    private bool m_showDiag;
    private bool m_showConfig;
    private bool m_localSpace;
    private int m_gizmoMode;
    private float m_dragStartS;
    private Vector3 m_dragOrigin;
    private float m_rotLastAngle;
    private float m_panelFlowX;
    private bool m_propListBuilt;
    private Transform m_trsSelected;
    private bool m_bundlePathLoaded;
    private int m_propFilter;
    private bool m_npcMode;
    private WWW m_npcWww;
    private LitJson.JsonData m_npcJson;
    private bool m_npcTableReq;
    private int m_npcSrc;
    private bool m_npcSpawnAttempted;
    private Transform m_npcTypeFor;
    private Transform m_npcFxFor;
    private bool m_npcShowMisc;
    private float m_npcCullNext;
    private float m_npcDiagNext;
    private int m_npcDiagLoaded;
    private int m_npcDiagVis;
    private bool m_paletteOpen;
    private bool m_paletteBuilt;
    private Transform m_palDragSrc;
    private List<Transform> m_palDragPieces;
    private string m_palDragAsset;
    private bool m_palDragging;
    private Vector3 m_dragGhostPoint;
    private Vector3 m_dragGhostDelta;
    private bool m_dragGhostValid;
    private int m_palettePage;
    private Camera m_previewCam;
    private const int kPreviewSize = 96;
    private int m_hideLoginFrames;
    private int m_updateCount;
    private float m_lastDt;
    private int m_diagRend;
    private int m_diagRendEnabled;
    private int m_diagCams;
    private bool m_diagMapWWW;
    private int m_forceRenderFrames;
    private int m_addCounter;
    private bool m_overlaySeeded;
    private int m_saveStatusFrames;
    private int m_saveStatus2Frames;
    private int m_sendTotal;
    private int m_saveGen;
    /// <summary>
    /// Tag placed in square brackets at the front of the status text that EnvResetAll sets.
    /// </summary>
    private const string kEditorBuild = "gridpaint-v198";
    private bool m_catalogMode;
    private bool m_fxOnly;
    private bool m_catalogLoaded;
    private WWW m_catalogWww;
    private int m_catalogPage;
    private string m_fxHoverWant;
    private string m_fxHoverName;
    private GameObject m_fxHoverGo;
    private Texture2D m_fxHoverTex;
    private float m_probeAt;
    private Texture2D[] m_layerTexes;
    private const int kCollQuadCap = 24000;
    private const int kCollEdgeCap = 70000;
    private float m_dragRefLen;
    private Vector3 m_gizmoCenter;
    private const int kSendPerFrame = 1;
    private const float kServerScale = 100f;
    private Texture2D m_whiteTex;
    private Component[] m_snapRenderers;

    /// <summary>
    /// A second call returns at once because Active is already true. The host object is marked
    /// DontDestroyOnLoad so the editor survives scene loads, and MapOverlay.EditorMode is set
    /// before the component is registered.
    /// </summary>
    public static void Bootstrap() {
        if (Active) return;
        Active = true;
        MapOverlay.EditorMode = true;
        AssetLoader.kDisplayProgress = false;   // kill the "Loading ..." boot popup
        GameObject go = new GameObject("MapEditor");
        UnityEngine.Object.DontDestroyOnLoad(go);
        CnComponentManager.AddCnComponent<MapEditorMode>(go, Enums.GUIType.Static);
        Debug.LogWarning("[MapEditor] bootstrapped at dong " + TargetX.ToString() + "x" + TargetY.ToString());
    }

    /// <summary>
    /// Order matters: the main camera must exist first, because the glow, the overlay camera's
    /// projection and the ambient default all read from it or its state, and BeginEditing runs last
    /// once the camera, light and player object are in place.
    /// </summary>
    public override void Start() {
        Debug.LogWarning("[MapEditor] Start (CnBehaviour lifecycle running)");
        GameObject camGo = new GameObject("EditorCamera");
        m_cam = camGo.AddComponent(typeof(Camera)) as Camera;
        camGo.AddComponent(typeof(AudioListener));
        camGo.tag = "MainCamera";
        m_cam.clearFlags = CameraClearFlags.SolidColor;
        m_cam.backgroundColor = new Color(0.16f, 0.18f, 0.22f);
        // Depth 100 puts this camera above lower-depth cameras, and a culling mask of -1 renders
        // every layer.
        m_cam.nearClipPlane = 0.3f; m_cam.farClipPlane = 6000f; m_cam.cullingMask = -1; m_cam.depth = 100f;
        m_cam.aspect = (float)Screen.width/(float)Screen.height;
        // Any exception while adding the glow or compiling its shader leaves m_glow null, and
        // every later use of the glow checks for null.
        try {
            m_glow = camGo.AddComponent(typeof(GlowEffect)) as GlowEffect;
            if (m_glow != null) {
                m_glow.downsampleShader = new Material(kGlowBlitShader).shader;
                // A zero tint with no blur passes keeps the glow neutral until bloom is switched
                // on in the environment settings.
                m_glow.glowTint = new Color(0,0,0,0); m_glow.glowIntensity = 1f; m_glow.blurIterations = 0;
                m_glow.filterColor = Color.white;
                // Captures intensity 1, the value UpdateEditorSkyFog restores whenever bloom is
                // off.
                m_glowDefault = m_glow.glowIntensity;
            }
        } catch { m_glow = null; }
        // Read before any environment override, so turning the ambient override off brings back
        // the scene's original ambient light.
        m_ambientDefault = RenderSettings.ambientLight;
        UnityEngine.Object.DontDestroyOnLoad(camGo);
        GameObject ovGo = new GameObject("EditorGizmoCam");
        // Parenting with an identity local transform keeps the overlay camera at exactly the
        // editor camera's pose as it moves.
        ovGo.transform.parent = camGo.transform;
        ovGo.transform.localPosition = Vector3.zero;
        ovGo.transform.localRotation = Quaternion.identity;
        ovGo.transform.localScale = Vector3.one;
        m_overlayCam = ovGo.AddComponent(typeof(Camera)) as Camera;
        m_overlayCam.clearFlags = CameraClearFlags.Depth;   // transparent over the 3D view
        m_overlayCam.cullingMask = 0;                       // renders only OnGUI, no 3D scene
        m_overlayCam.depth = 10000f;
        // The projection is copied so that anything the overlay draws lines up with the 3D view.
        m_overlayCam.nearClipPlane = m_cam.nearClipPlane; m_overlayCam.farClipPlane = m_cam.farClipPlane;
        m_overlayCam.fieldOfView = m_cam.fieldOfView; m_overlayCam.aspect = m_cam.aspect;
        UnityEngine.Object.DontDestroyOnLoad(ovGo);
        GameObject lightGo = new GameObject("EditorLight");
        Light lt = lightGo.AddComponent(typeof(Light)) as Light;
        lt.type = LightType.Directional; lt.intensity = 1.1f; lt.transform.rotation = Quaternion.Euler(50, -30, 0);
        UnityEngine.Object.DontDestroyOnLoad(lightGo);
        // An existing Player-tagged object is reused if one exists; otherwise one is created.
        // Either way it is kept across scene loads.
        m_fakePlayer = GameObject.FindGameObjectWithTag("Player");
        if (m_fakePlayer == null) { m_fakePlayer = new GameObject("EditorPlayer"); m_fakePlayer.tag = "Player"; }
        UnityEngine.Object.DontDestroyOnLoad(m_fakePlayer);
        // Alpha-blended, vertex-coloured material with the depth test always passing and no depth
        // write, so geometry drawn with it always shows on top of the scene.
        m_glMat = new Material("Shader \"Lines/Colored Blended\" {SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off ZTest Always Cull Off Fog { Mode Off } BindChannels { Bind \"Color\",color Bind \"Vertex\",vertex } } } }");
        Screen.lockCursor = false;
        m_hideLoginFrames = 180;
        HideLoginUI();
        BeginEditing(TargetX, TargetY);
    }

    /// <summary>
    /// Disables the login behaviours rather than destroying them, so they stay in the scene; found
    /// components that are not Behaviours are left alone.
    /// </summary>
    private void HideLoginUI() {
        foreach (Component comp in UnityEngine.Object.FindObjectsOfType(typeof(PriteLioLogin))) {
            Behaviour beh = comp as Behaviour;
            if (beh != null) beh.enabled = false;
        }
        foreach (Component comp in UnityEngine.Object.FindObjectsOfType(typeof(CnLoginMode))) {
            Behaviour beh = comp as Behaviour;
            if (beh != null) beh.enabled = false;
        }
    }

    /// <summary>
    /// Walks the active renderers and switches off the enabled ones that ShouldHide selects. It
    /// never switches a renderer on.
    /// </summary>
    private void ForceShowDongRenderers() {
        foreach (Component comp in UnityEngine.Object.FindObjectsOfType(typeof(Renderer))) {
            Renderer rend = comp as Renderer;
            if (rend != null && rend.enabled && ShouldHide(rend)) rend.enabled = false;
        }
    }

    /// <summary>
    /// Weather, colour grading and post effects are applied on every call before the fog check. The
    /// glow and ambient light follow; then, with sky fog off, the method forces a solid-colour
    /// clear and white glow filter and returns. With sky fog on, it sets up the skybox lazily and
    /// tints it from colours sampled at the camera.
    /// </summary>
    private void UpdateEditorSkyFog() {
        if (m_cam == null) return;
        WeatherManager.Tick(m_cam.transform, m_envWeather, m_envWSpeed, m_envWAmount, m_envWSize, m_envWSizeRand, m_envWTex, EnvWTexFull());
        ColorGradeManager.Apply(m_cam, m_envGradeSet, m_envGSat, m_envGCon, m_envGBri, m_envGTint, m_envGTintAmt, m_envGVig, m_envGVigSoft);
        PostFxManager.Apply(m_cam, m_envFxType, m_envFxP[0], m_envFxP[1], m_envFxP[2], m_envFxP[3], m_envFxCol);
        Color fog = default(Color), sky = default(Color), light = default(Color);
        float depth = 0f;
        if (m_glow != null) {
            if (m_envBloomSet) {
                // Bloom strength is scaled by 0.12 and clamped to 0..1. For example, m_envBloom
                // 1.5 gives k = 0.18, so a white bloom colour becomes a tint of (0.18, 0.18, 0.18,
                // 0); values of about 8.34 and above clamp to 1.
                float k = Mathf.Clamp01(m_envBloom * 0.12f);
                m_glow.glowTint = new Color(m_envBloomColor.r * k, m_envBloomColor.g * k, m_envBloomColor.b * k, 0f);
                m_glow.glowIntensity = 1f; m_glow.blurIterations = 3;
            } else {
                m_glow.glowTint = new Color(0,0,0,0);
                m_glow.glowIntensity = m_glowDefault; m_glow.blurIterations = 0;
            }
        }
        RenderSettings.ambientLight = m_envAmbLightSet ? m_envAmbLight : m_ambientDefault;
        if (!m_skyFog) {
            RenderSettings.fog = false;
            if (m_cam.clearFlags != CameraClearFlags.SolidColor) m_cam.clearFlags = CameraClearFlags.SolidColor;
            if (m_glow != null) m_glow.filterColor = Color.white;
            return;
        }
        // One-time skybox setup. Each early return leaves it unfinished and retries on the next
        // call, until the shared editor assets are ready and a fusion sky material is obtained.
        if (!m_skyReady) {
            if (MapOverlay.EditorMode && !MapOverlay.EditorSharedReady()) return;
            cnPlayerCamera.DefaultSkybox(ref m_skyMat, ref m_fusionSkyMat);
            if (m_fusionSkyMat == null) return;
            // The Skybox component is added only once and then reused.
            if (m_skybox == null) m_skybox = m_cam.gameObject.AddComponent(typeof(Skybox)) as Skybox;
            m_skybox.material = m_fusionSkyMat;
            m_cam.clearFlags = CameraClearFlags.Skybox;
            m_skyReady = true;
        }
        // Sets Skybox clearing again on later calls, in case the clear flags were changed
        // elsewhere.
        if (m_cam.clearFlags != CameraClearFlags.Skybox) m_cam.clearFlags = CameraClearFlags.Skybox;
        // Sampled at the camera position on every call, so the sky tint and glow filter follow the
        // camera. DefaultAmbience can adjust all four values by reference.
        DongLoader.GetPositionColor(m_cam.transform.position, out fog, out sky, out light, out depth);
        cnPlayerCamera.DefaultAmbience(ref fog, ref sky, ref light, depth);
        if (m_skybox != null && m_skybox.material != null) m_skybox.material.SetColor("_Tint", fog);
        if (m_glow != null) m_glow.filterColor = light;
    }

    /// <summary>
    /// The environment values are seeded from the baked colours only the first time the panel
    /// opens.
    /// </summary>
    private void ToggleEnv() {
        m_showEnv = !m_showEnv;
        if (m_showEnv && !m_envInit) EnvInitFromBaked();
    }

    /// <summary>
    /// Seeds the editor colours from the baked values at the dong centre. A depth of 0.01 or less,
    /// such as 0, is stored as 1.
    /// </summary>
    private void EnvInitFromBaked() {
        Color fog = default(Color), sky = default(Color), light = default(Color);
        float depth = 0f;
        DongLoader.GetPositionColor(DongCenter(TargetX, TargetY), out fog, out sky, out light, out depth);
        m_envFog = fog; m_envSky = sky; m_envLight = light;
        m_envFogDepth = depth > 0.01f ? depth : 1f;
        m_envInit = true;
    }

    /// <summary>
    /// The sky colour is overwritten with the fog colour before the write, so both are stored
    /// equal. The stored depth is divided by 1.8, for example 90 becomes 50. m_envSet marks that an
    /// override is active.
    /// </summary>
    private void ApplyEnvLive() {
        m_envSky = m_envFog;
        DongLoader.SetDongColors(TargetX, TargetY, m_envFog, m_envSky, m_envLight, m_envFogDepth / 1.8f);
        m_envSet = true;
    }

    /// <summary>
    /// The toolbar height is rounded up, plus a 2-pixel gap; for example, 23.4 gives 26.
    /// </summary>
    private float PanelTop() {
        return Mathf.Ceil(m_toolbarRect.height) + 2f;
    }

    /// <summary>
    /// Flow layout: returns the current cursor and advances it by the panel width plus 10. A panel
    /// that would cross the right limit is pulled left to end there, but never past the left limit.
    /// Example: with screen width 1280 and no palette, maxX is 1272; a cursor of 1100 and w of 300
    /// gives x = 972 and moves the cursor to 1282.
    /// </summary>
    private float NextPanelX(float w) {
        float minX = m_explorerOpen ? m_explorerRect.width + 12f : 8f;
        float maxX = (m_paletteOpen ? m_paletteRect.x : Screen.width) - 8f;
        float x = m_panelFlowX;
        if (x + w > maxX) x = Mathf.Max(minX, maxX - w);
        m_panelFlowX = x + w + 10f;
        return x;
    }

    /// <summary>
    /// Indices outside the preset table are ignored. The sky takes the preset's fog colour,
    /// matching ApplyEnvLive, and the depth is stored straight from the table.
    /// </summary>
    private void EnvPreset(int p) {
        if (p < 0 || p >= kEnvPresetNames.Length) return;
        m_envFog = kEnvPresetFog[p];
        m_envSky = kEnvPresetFog[p];
        m_envLight = kEnvPresetLight[p];
        m_envFogDepth = kEnvPresetDepth[p];
        m_envInit = true;
    }

    /// <summary>
    /// Returns false, leaving the fields unchanged, when no DongColorSetup matches the dong. The
    /// stored depth is the setup's depth times 1.8, for example 50 becomes 90, which the /1.8 on
    /// write-back reverses.
    /// </summary>
    private bool EnvSetDefault() {
        DongColorSetup setup = FindDongColorSetup(TargetX, TargetY);
        if (setup == null) return false;
        m_envFog = setup.fogColor; m_envSky = setup.skyColor; m_envLight = setup.lightColor;
        m_envFogDepth = setup.fogDepth * 1.8f;
        m_envInit = true;
        return true;
    }

    /// <summary>
    /// Clears every override flag and returns the bloom, grading, effect and weather values to
    /// their defaults. Default colours are pushed back only when a matching setup exists. m_envSet
    /// ends false either way, and the status message stays up for 480 frames.
    /// </summary>
    private void EnvResetAll() {
        m_envBloomSet = false; m_envAmbLightSet = false; m_envGradeSet = false;
        m_envFxType = 0; m_envWeather = 0;
        m_envBloom = 1.5f; m_envBloomColor = Color.white;
        m_envGSat = 1f; m_envGCon = 1f; m_envGBri = 1f;
        m_envGTintAmt = 0f; m_envGVig = 0f; m_envGVigSoft = 0.5f; m_envGTint = Color.white;
        // Zeroes every effect parameter, whatever the array's length.
        for (int i = 0; i < m_envFxP.Length; i++) m_envFxP[i] = 0f;
        m_envFxCol = Color.white;
        m_envWSpeed = 2f; m_envWAmount = 40f; m_envWSize = 0.15f; m_envWSizeRand = 0f;
        m_envWTex = 0; m_envWTexName = "";
        if (EnvSetDefault())
            DongLoader.SetDongColors(TargetX, TargetY, m_envFog, m_envSky, m_envLight, m_envFogDepth / 1.8f);
        m_envSet = false;
        m_saveStatus = "[" + kEditorBuild + "] Environment reset to game default — press Save to persist (writes no override).";
        m_saveStatusFrames = 480;
    }

    /// <summary>
    /// Null, empty or whitespace-only names give an empty string. Otherwise ".png" is added unless
    /// it is already there in any case: "rain " becomes "FFREffect/Textures/rain.png", and
    /// "Rain.PNG" is kept as is.
    /// </summary>
    private string EnvWTexFull() {
        string name = m_envWTexName == null ? "" : m_envWTexName.Trim();
        if (name.Length == 0) return "";
        if (!name.ToLower().EndsWith(".png")) name += ".png";
        return "FFREffect/Textures/" + name;
    }

    /// <summary>
    /// Every preset starts from neutral values (saturation, contrast and brightness 1, no tint, no
    /// vignette) and turns grading on. Index 0 or any unknown index therefore leaves grading
    /// enabled but neutral.
    /// </summary>
    private void GradePreset(int i) {
        m_envGradeSet = true;
        m_envGVig = 0f; m_envGVigSoft = 0.5f;
        m_envGCon = 1f; m_envGBri = 1f; m_envGSat = 1f;
        m_envGTint = Color.white; m_envGTintAmt = 0f;
        if (i == 1) {
            m_envGSat = 0f;
        } else if (i == 2) {
            m_envGSat = 0f;
            m_envGTint = new Color(1f, 0.82f, 0.55f, 1f); m_envGTintAmt = 1f;
            m_envGCon = 1.05f; m_envGBri = 1.05f;
        } else if (i == 3) {
            m_envGSat = 0.55f;
            m_envGTint = new Color(0.5f, 0.6f, 1f, 1f); m_envGTintAmt = 0.7f;
            m_envGBri = 0.7f; m_envGCon = 1.05f; m_envGVig = 0.4f;
        } else if (i == 4) {
            m_envGSat = 1.3f; m_envGCon = 1.25f;
        }
    }

    /// <summary>
    /// The effect type is stored for any t, but only types 1 to 4 overwrite the parameters and
    /// colour; any other type keeps the previous values.
    /// </summary>
    private void FxPreset(int t) {
        m_envFxType = t;
        if (t == 1) {
            m_envFxP[0] = 0.012f; m_envFxP[1] = 0.4f; m_envFxP[2] = 0f; m_envFxP[3] = 0f;
            m_envFxCol = Color.white;
        } else if (t == 2) {
            m_envFxP[0] = 0.5f; m_envFxP[1] = 600f; m_envFxP[2] = 0.15f; m_envFxP[3] = 1f;
            m_envFxCol = new Color(0.9f, 1f, 0.9f, 1f);
        } else if (t == 3) {
            m_envFxP[0] = 0.008f; m_envFxP[1] = 30f; m_envFxP[2] = 3f; m_envFxP[3] = 0f;
            m_envFxCol = Color.white;
        } else if (t == 4) {
            m_envFxP[0] = 1.6f; m_envFxP[1] = 0.15f; m_envFxP[2] = 0.5f; m_envFxP[3] = 0.5f;
            m_envFxCol = new Color(0.2f, 1f, 0.2f, 1f);
        }
    }

    /// <summary>
    /// Linear scan over the loaded setups that returns the first one matching both coordinates, or
    /// null if there is none.
    /// </summary>
    private DongColorSetup FindDongColorSetup(int x, int y) {
        foreach (UnityEngine.Object obj in UnityEngine.Object.FindObjectsOfType(typeof(DongColorSetup))) {
            DongColorSetup setup = obj as DongColorSetup;
            if (setup != null && setup.x == x && setup.y == y) return setup;
        }
        return null;
    }

    /// <summary>
    /// Draws a label, a swatch tinted with the opaque colour and three 0..1 sliders for red, green
    /// and blue. Each slider slot is (pw − 86) / 3 wide, so pw 300 gives slots of about 71.3 with
    /// sliders about 67.3 wide. Alpha is forced to 1, and the row advances by by 22.
    /// </summary>
    private bool EnvColorRow(string label, ref Color c, float bx, ref float by, float pw) {
        GUI.Label(new Rect(bx, by, 46f, 18f), label);
        Color prev = GUI.color;
        GUI.color = new Color(c.r, c.g, c.b, 1f);
        GUI.Box(new Rect(bx + 46f, by, 18f, 16f), "");
        GUI.color = prev;
        float sw = (pw - 16f - 70f) / 3f;
        float r = GUI.HorizontalSlider(new Rect(bx + 70f, by + 5f, sw - 4f, 12f), c.r, 0f, 1f);
        float g = GUI.HorizontalSlider(new Rect(bx + 70f + sw, by + 5f, sw - 4f, 12f), c.g, 0f, 1f);
        float b = GUI.HorizontalSlider(new Rect(bx + 70f + sw * 2f, by + 5f, sw - 4f, 12f), c.b, 0f, 1f);
        // A channel counts as changed only if it moved by more than 0.001.
        bool changed = Mathf.Abs(r - c.r) > 0.001f || Mathf.Abs(g - c.g) > 0.001f || Mathf.Abs(b - c.b) > 0.001f;
        c = new Color(r, g, b, 1f);
        by += 22f;
        return changed;
    }
}
