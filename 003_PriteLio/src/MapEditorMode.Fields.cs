/*
 * Declares the state of the MapEditorMode behaviour: environment, fog, bloom, grading and
 * post-effect values; free-fly and test camera settings; the selection with its drag snapshots;
 * undo and redo stacks; terrain brush, heal and lightmap edit buffers; gizmo, window and explorer
 * layout; NPC spawn tracking; palette and catalog previews; and queues of props that were placed,
 * deleted and are waiting to be saved. Static tables hold post-effect parameter ranges,
 * environment presets and selection colors. These tables are parallel arrays read by the same
 * index. Active, TargetX and TargetY are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using Helpers;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class MapEditorMode : CnBehaviour
{
    /// <summary>
    /// The env fields start at neutral values: white sky and light, unit saturation, contrast,
    /// brightness and fog depth, and black ambient.
    /// </summary>
    private bool m_skyFog = true;
    private Color m_envFog = Color.gray;
    private Color m_envSky = Color.white;
    private Color m_envLight = Color.white;
    private float m_envFogDepth = 1f;
    private float m_envWSpeed = 2f;
    private float m_envWAmount = 40f;
    private float m_envWSize = 0.15f;
    private string m_envWTexName = "";
    private float m_envBloom = 1.5f;
    private Color m_envBloomColor = Color.white;
    private float m_envGSat = 1f;
    private float m_envGCon = 1f;
    private float m_envGBri = 1f;
    private float m_envGVigSoft = 0.5f;
    private Color m_envGTint = Color.white;
    /// <summary>
    /// Four slots, matching the longest label row in kFxLabels. An effect with fewer parameters
    /// leaves its trailing slots without a label.
    /// </summary>
    private float[] m_envFxP = new float[4];
    private Color m_envFxCol = Color.white;
    private Color m_envAmbLight = Color.black;
    /// <summary>
    /// This default glow and the ambient default below sit apart from the live env values above.
    /// </summary>
    private float m_glowDefault = 1f;
    private Color m_ambientDefault = Color.black;

    // ---- Free-fly camera ----
    private float m_moveSpeed = 60f;
    /// <summary>
    /// m_lookSpeedMul is a separate factor beside this base speed, starting at 1.
    /// </summary>
    private float m_lookSpeed = 5f;
    private float m_lookSpeedMul = 1f;
    private Vector3 m_testVel = Vector3.zero;

    /// <summary>
    /// kFxNames, kFxLabels, kFxMin, kFxMax and kFxHasCol are parallel tables of five entries,
    /// indexed by effect number. Entry 0, None, has empty rows.
    /// </summary>
    private static readonly string[] kFxNames = new string[] { "None", "Chroma", "CRT", "Heat", "NVis" };
    /// <summary>
    /// Row lengths are 0, 2, 4, 3 and 4, and the rows of kFxMin and kFxMax have the same lengths,
    /// so label j of effect i pairs with kFxMin[i][j] and kFxMax[i][j].
    /// </summary>
    private static readonly string[][] kFxLabels = new string[][]
    {
        new string[0],
        new[] { "Strength", "Radial" },
        new[] { "Lines", "Density", "Curve", "Scroll" },
        new[] { "Amount", "Freq", "Speed" },
        new[] { "Gain", "Noise", "Scanline", "Vignette" },
    };
    /// <summary>
    /// Lower bounds are not always zero. For CRT, Density starts at 100 and Scroll at -5. For Heat,
    /// Freq starts at 5, and for NVis, Gain starts at 0.5.
    /// </summary>
    private static readonly float[][] kFxMin = new float[][]
    {
        new float[0],
        new[] { 0f, 0f },
        new[] { 0f, 100f, 0f, -5f },
        new[] { 0f, 5f, 0f },
        new[] { 0.5f, 0f, 0f, 0f },
    };
    /// <summary>
    /// Example: CRT Density ranges from 100 to 1200 and Scroll from -5 to 5, while Chroma Strength
    /// only reaches 0.03.
    /// </summary>
    private static readonly float[][] kFxMax = new float[][]
    {
        new float[0],
        new[] { 0.03f, 1f },
        new[] { 1f, 1200f, 0.4f, 5f },
        new[] { 0.03f, 80f, 8f },
        new[] { 3f, 0.5f, 1f, 1f },
    };
    /// <summary>
    /// Only index 2 (CRT) and index 4 (NVis) carry a color flag.
    /// </summary>
    private static readonly bool[] kFxHasCol = new[] { false, false, true, false, true };
    // Test camera
    private float m_testPitch = 12f;
    /// <summary>
    /// The test camera's pitch and distance start at 12 and 7.
    /// </summary>
    private float m_testDist = 7f;

    // ---- Selection ----
    private readonly List<Transform> m_selection = new List<Transform>();
    /// <summary>
    /// Start positions, scales and rotations are kept in three separate typed lists captured for a
    /// drag.
    /// </summary>
    private readonly List<Vector3> m_dragStartPositions = new List<Vector3>();
    private readonly List<Vector3> m_dragStartScales = new List<Vector3>();
    private readonly List<Quaternion> m_dragStartRotations = new List<Quaternion>();
    private string m_seedInfo = "";
    private class LockPose { public Vector3 p; public Quaternion r; public Vector3 s; }
    private readonly Dictionary<Transform, LockPose> m_lockPose = new Dictionary<Transform, LockPose>();
    private readonly Dictionary<Transform, Matrix4x4> m_dragPrevMatrix = new Dictionary<Transform, Matrix4x4>();
    /// <summary>
    /// Caches the legacy ParticleEmitter components per dragged transform.
    /// </summary>
    private readonly Dictionary<Transform, ParticleEmitter[]> m_dragEmitters = new Dictionary<Transform, ParticleEmitter[]>();

    // ---- Undo / redo ----
    private class UndoStep
    {
        public Transform[] t; public Vector3[] p; public Quaternion[] r; public Vector3[] s;
        public Transform[] act; public bool active;
        public string[] delIds;
        public bool delAdd;
        public AddedProp[] addProps;
        public bool addAdd;
        public List<Transform> group; public bool groupAdd;
    }
    /// <summary>
    /// Both stacks are declared in one statement. readonly fixes only the list references, not
    /// their contents.
    /// </summary>
    private readonly List<UndoStep> m_undo = new List<UndoStep>(), m_redo = new List<UndoStep>();

    // ---- Terrain brush ----
    private class TerrainSnap { public Terrain terrain; public float[,] heights; public float[,,] alphas; public int[][,] details; }
    /// <summary>
    /// This default text lines up with TargetX 12 and TargetY 3.
    /// </summary>
    private string m_mapInput = "12_03";
    private float m_brushSize = 6f, m_brushStrength = 20f;
    private Vector3 m_brushHit = Vector3.zero;
    private Rect m_brushRect = new Rect(0, 0, 0, 0);
    /// <summary>
    /// Terrain-keyed bool dictionaries such as this one act as sets of terrains touched by an
    /// operation.
    /// </summary>
    private readonly Dictionary<Terrain, bool> m_editedTerrains = new Dictionary<Terrain, bool>();
    private readonly Dictionary<Terrain, bool> m_paintedTerrains = new Dictionary<Terrain, bool>();
    private float m_curbHeight = 3f;
    private bool m_terrainQualityDirty = true;
    private bool m_collisionDirty = true;
    /// <summary>
    /// Two lists declared together. m_collStride starts at 1.
    /// </summary>
    private readonly List<Vector3> m_collCells = new List<Vector3>(), m_collLines = new List<Vector3>();
    private int m_collStride = 1;
    private float m_brushMaxDt = 0.05f;
    private readonly Dictionary<Terrain, bool> m_healStrokeTerrains = new Dictionary<Terrain, bool>();
    private float m_gridStep = 4f;
    private float m_terrainBasemapDist = 4000f;
    private readonly List<Transform> m_pendingMoveProps = new List<Transform>();
    private readonly List<Vector3> m_pendingMoveOld = new List<Vector3>();

    // ---- Heal strokes ----
    private class TerrainUndoEntry { public List<TerrainSnap> snaps; public List<LmEdit> lm; }
    /// <summary>
    /// prevVal is a byte, so any stored value stays within 0–255.
    /// </summary>
    private class LmEdit { public Terrain terrain; public int gx, gz; public float step; public byte prevVal; }
    /// <summary>
    /// Pending lightmap work carries an erase flag and a byte strength from 0 to 255.
    /// </summary>
    private class LmPend { public Terrain t; public int gx, gz; public float step; public bool erase; public byte strength; }
    private readonly List<TerrainUndoEntry> m_terrainUndo = new List<TerrainUndoEntry>();
    private readonly List<Transform> m_pendingCastHeal = new List<Transform>();
    private readonly List<Transform> m_pendingCastPaint = new List<Transform>();
    /// <summary>
    /// One flat byte buffer is kept per terrain.
    /// </summary>
    private readonly Dictionary<Terrain, byte[]> m_lmFlat = new Dictionary<Terrain, byte[]>();
    private bool m_lmClean = true;
    private readonly Dictionary<Terrain, float> m_lmMul = new Dictionary<Terrain, float>();
    private readonly Dictionary<Terrain, bool> m_grassedTerrains = new Dictionary<Terrain, bool>();
    private readonly Dictionary<string, bool> m_noShadowIds = new Dictionary<string, bool>();
    private readonly Dictionary<Transform, bool> m_shadowPainted = new Dictionary<Transform, bool>();
    private readonly Dictionary<string, bool> m_noCollisionIds = new Dictionary<string, bool>();
    private readonly Dictionary<string, bool> m_hiddenIds = new Dictionary<string, bool>();
    /// <summary>
    /// Each group is a list of transforms. UndoStep.group holds one such list, with groupAdd
    /// alongside it.
    /// </summary>
    private readonly List<List<Transform>> m_groups = new List<List<Transform>>();
    private readonly Dictionary<Terrain, List<int[]>> m_layerSwaps = new Dictionary<Terrain, List<int[]>>();

    // ---- Gizmo ----
    private float m_gizmoRadius = 2f;
    /// <summary>
    /// Bounds are cached per transform as a local offset and size.
    /// </summary>
    private readonly Dictionary<Transform, BoundsCacheEntry> m_boundsCache = new Dictionary<Transform, BoundsCacheEntry>();
    private class BoundsCacheEntry
    {
        public Vector3 localOffset;
        public Vector3 localSize;
    }
    /// <summary>
    /// Both axis fields start at -1, outside any 0-based axis index.
    /// </summary>
    private int m_dragAxis = -1;
    private int m_hoverAxis = -1;

    /// <summary>
    /// The toolbar starts with a fixed height of 30 and zero width.
    /// </summary>
    private Rect m_toolbarRect = new Rect(0f, 0f, 0f, 30f);
    // ---- Window state ----
    private Rect m_mapsRect = new Rect(0, 0, 0, 0);
    private Rect m_configRect = new Rect(0, 0, 0, 0);

    // ---- Inspector ----
    private Rect m_selRect = new Rect(0, 0, 0, 0);

    // ---- Explorer ----
    private Rect m_explorerRect = new Rect(0, 0, 0, 0);
    private bool m_explorerOpen = true;
    private Vector2 m_explorerScroll = Vector2.zero;
    private readonly List<Transform> m_propList = new List<Transform>();
    private readonly List<string> m_propLabels = new List<string>();
    private readonly List<Vector3> m_propCenter = new List<Vector3>();
    /// <summary>
    /// Nine text slots, enough for three xyz triples.
    /// </summary>
    private readonly string[] m_trsBuf = new string[9];
    private string m_bundlePath = "";
    private string m_serverColPath = "";
    private string m_propSearch = "";
    /// <summary>
    /// Integer entries, next to the parallel prop lists m_propList, m_propLabels, m_propCenter and
    /// m_propIsFx.
    /// </summary>
    private readonly List<int> m_propFiltered = new List<int>();
    private readonly List<bool> m_propIsFx = new List<bool>();

    /// <summary>
    /// The sight range starts at 120 and the cone at 1.
    /// </summary>
    private float m_sightRange = 120f, m_sightCone = 1f;
    private string m_npcStatus = "";
    private readonly List<Transform> m_npcSpawned = new List<Transform>();
    private readonly List<int> m_npcSpawnedIds = new List<int>();
    /// <summary>
    /// Visibility state is stored per NPC transform as an int.
    /// </summary>
    private readonly Dictionary<Transform, int> m_npcVisState = new Dictionary<Transform, int>();
    private readonly Dictionary<Transform, float> m_npcLoadedAt = new Dictionary<Transform, float>();
    private readonly Dictionary<Transform, GameObject> m_npcBox = new Dictionary<Transform, GameObject>();
    private readonly Dictionary<Transform, bool> m_npcLoadQueued = new Dictionary<Transform, bool>();
    private readonly List<int> m_npcSpawnedTypes = new List<int>();
    private Vector2 m_npcListScroll = Vector2.zero;
    private readonly Dictionary<Transform, bool> m_npcMisc = new Dictionary<Transform, bool>();
    private readonly Dictionary<Transform, bool> m_npcShow = new Dictionary<Transform, bool>();
    /// <summary>
    /// Two text buffers declared together, both starting empty.
    /// </summary>
    private string m_npcTypeBuf = "", m_npcFxBuf = "";
    private string m_npcShadowDiag = "";
    private readonly Dictionary<Transform, float> m_npcSnapAt = new Dictionary<Transform, float>();
    private readonly Dictionary<Transform, Vector3> m_npcBasePos = new Dictionary<Transform, Vector3>();
    private readonly Dictionary<Transform, float> m_npcBaseRotY = new Dictionary<Transform, float>();
    private readonly Dictionary<Transform, bool> m_npcMoved = new Dictionary<Transform, bool>();
    private Vector2 m_paletteScroll = Vector2.zero;
    private readonly List<Transform> m_palette = new List<Transform>();
    private readonly List<string> m_paletteLabels = new List<string>();
    private readonly List<List<Transform>> m_palettePieces = new List<List<Transform>>();
    private readonly List<string> m_paletteDiag = new List<string>();
    private Rect m_paletteRect = new Rect(0, 0, 0, 0);
    private string m_paletteSearch = "";
    private readonly Dictionary<Transform, Texture2D> m_previewCache = new Dictionary<Transform, Texture2D>();
    private readonly List<Transform> m_previewQueue = new List<Transform>();

    /// <summary>
    /// Starts at -10 rather than 0.
    /// </summary>
    private float m_snapRenderersAt = -10f;

    /// <summary>
    /// The diagnostic frame and kid count start at -999 and -1.
    /// </summary>
    private int m_diagFrame = -999;
    private int m_diagDongKids = -1;
    private string m_diagCamInfo = "";

    /// <summary>
    /// Shows a placeholder until the grass step writes its own text.
    /// </summary>
    private string m_lastGrassDbg = "grass: (not run)";

    private readonly List<Transform> m_edited = new List<Transform>();
    /// <summary>
    /// Static, so every instance of the editor and other code read and write the same values.
    /// </summary>
    public static bool Active = false;
    public static int TargetX = 12, TargetY = 3;
    private readonly List<string> m_deletedIds = new List<string>();

    // ---- Place / delete ----
    private readonly List<AddedProp> m_added = new List<AddedProp>();
    /// <summary>
    /// Links a placed transform to a source id and an asset string.
    /// </summary>
    private class AddedProp { public Transform t; public string srcId; public string asset; }

    // ---- Save ----
    private string m_saveStatus = "", m_saveStatus2 = "";
    /// <summary>
    /// Each queued item is a string array.
    /// </summary>
    private readonly List<string[]> m_sendQueue = new List<string[]>();

    // ---- Catalog ----
    private class CatalogProp { public string name, area, label; }
    private readonly List<CatalogProp> m_catalog = new List<CatalogProp>();
    private string m_catalogSearch = "";
    private readonly Dictionary<string, Texture2D> m_catPreviewCache = new Dictionary<string, Texture2D>();
    private readonly List<string> m_catPreviewQueue = new List<string>();
    private readonly Dictionary<string, bool> m_catHidden = new Dictionary<string, bool>();
    private readonly Dictionary<string, bool> m_catFx = new Dictionary<string, bool>();

    /// <summary>
    /// kEnvPresetNames, kEnvPresetFog, kEnvPresetLight and kEnvPresetDepth are parallel arrays of
    /// nine entries. Example: index 4, Night, has fog (0.06, 0.09, 0.2), light (0.4, 0.46, 0.72)
    /// and depth 2.6.
    /// </summary>
    private static readonly string[] kEnvPresetNames = { "Noon", "Sunny", "Sunset", "Dawn", "Night", "Overcast", "Foggy", "Toxic", "Diving" };
    private static readonly Color[] kEnvPresetFog = {
        new Color(0.55f,0.72f,0.95f), new Color(0.62f,0.8f,1f),   new Color(0.95f,0.55f,0.35f),
        new Color(0.88f,0.62f,0.62f), new Color(0.06f,0.09f,0.2f), new Color(0.6f,0.63f,0.68f),
        new Color(0.76f,0.79f,0.82f), new Color(0.42f,0.7f,0.35f), new Color(0.20f,0.5f,0.58f) };
    private static readonly Color[] kEnvPresetLight = {
        new Color(1f,0.98f,0.92f), new Color(1f,0.97f,0.88f), new Color(1f,0.78f,0.58f),
        new Color(0.95f,0.85f,0.8f), new Color(0.4f,0.46f,0.72f), new Color(0.72f,0.75f,0.8f),
        new Color(0.85f,0.88f,0.92f), new Color(0.6f,0.9f,0.45f), new Color(0.42f,0.72f,0.78f) };
    /// <summary>
    /// Foggy has the largest depth, 6, and Sunny the smallest, 0.7.
    /// </summary>
    private static readonly float[] kEnvPresetDepth = { 1f, 0.7f, 2f, 1.6f, 2.6f, 2.2f, 6f, 3f, 4f };

    /// <summary>
    /// The primary selection color is more opaque (0.8) than the member color (0.55).
    /// </summary>
    private static readonly Color kSelPrimary = new Color(1f, 0.92f, 0.2f, 0.8f);
    private static readonly Color kSelMember = new Color(1f, 0.6f, 0.1f, 0.55f);
    /// <summary>
    /// The hover fill is almost transparent, with alpha 0.13.
    /// </summary>
    private static readonly Color kHoverFill = new Color(0.5f, 0.85f, 1f, 0.13f);
    private static readonly Color kCollFill = new Color(1f, 0.15f, 0.15f, 0.42f);
    private static readonly Color kCollLine = new Color(1f, 0.5f, 0.1f, 0.85f);
    /// <summary>
    /// Three axis colors declared in one statement, each with full alpha.
    /// </summary>
    private static readonly Color kColX = new Color(1f, 0.25f, 0.25f), kColY = new Color(0.3f, 1f, 0.3f), kColZ = new Color(0.35f, 0.55f, 1f);
}
