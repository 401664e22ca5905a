/*
 * Runs a full-screen world map window: it picks a zone and zoom step from the player's position
 * when an InitMode event arrives, keeps a target view rectangle in normalised map units (world X
 * and Z divided by 8192), and moves a displayed rectangle toward that target on every repaint.
 * ReceiveEvent sends incoming events through a delegate table that Awake fills. Update handles the
 * loop sound, wheel zoom, drag panning and exit keys, and OnGUI and DoWindow draw the map, icons,
 * tooltips and buttons. SetZoomRect and ClampWorldMap hold the target rectangle inside the unit
 * square and the current zone. Exit restores the cursor lock, notifies the minimap target and
 * drops texture references, so InitMode must run again before the next drawing.
 */
using System.Collections.Generic;

public class WorldMapMode : UnityEngine.MonoBehaviour
{
    // ---- Bot debug overlay ----
    public static float BotDbgStamp = 0f;
    /// <summary>
    /// One white pixel, created the first time DrawBotDebug needs it and tinted at draw time, so a
    /// single texture serves every dot.
    /// </summary>
    private static UnityEngine.Texture2D botDbgTex;
    /// <summary>
    /// Keyed by bot id; PushBotSnapshot adds and rolls the entries and removes any id missing from
    /// the newest snapshot. Positions are client world units, not normalised map units.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, float[]> botDots
        = new System.Collections.Generic.Dictionary<int, float[]>();

    /// <summary>
    /// Scratch list of the ids in the current snapshot, cleared at the start of each call and used
    /// only for pruning.
    /// </summary>
    private static System.Collections.Generic.List<int> botSeen
        = new System.Collections.Generic.List<int>();

    // Converts server coords to client world coords via CoordUtil.
    // Two-slot lerp: each bot keeps [prevX, prevZ, curX, curZ, tCur, tPrev].
    public static void PushBotSnapshot(int[] ids, int[] xs, int[] ys, int n)
    {
        float now = UnityEngine.Time.time;
        botSeen.Clear();
        for (int i = 0; i < n; i++)
        {
            // The server pair goes in as cx and cy with cz at zero. Of the client vector written
            // into cp, only x and z are kept.
            int cx = xs[i], cy = ys[i], cz = 0;
            UnityEngine.Vector3 cp = UnityEngine.Vector3.zero;
            CoordUtil.ServerToClient(ref cx, ref cy, ref cz, ref cp);
            int id = ids[i];
            botSeen.Add(id);
            float[] d;
            // Shifting keeps the last two positions for interpolation. Example: a bot at (10,20)
            // at t=5 that reports (14,20) at t=6 becomes [10,20,14,20,6,5], so over the next
            // second its dot slides from x 10 to 14. If an id appears twice in one snapshot, the
            // second pass shifts again and both ticks become now.
            if (botDots.TryGetValue(id, out d))
            {
                d[0] = d[2]; d[1] = d[3];          // previous = current
                d[2] = cp.x; d[3] = cp.z;          // current  = new
                d[5] = d[4]; d[4] = now;           // roll ticks
            }
            else
            {
                // A new bot gets equal positions and equal ticks, so the zero interval makes
                // DrawBotDebug use u=1 and place the dot at its position without motion.
                botDots[id] = new float[] { cp.x, cp.z, cp.x, cp.z, now, now };
            }
        }
        // The keys are copied first because a Dictionary cannot be changed while its Keys
        // collection is being enumerated.
        System.Collections.Generic.List<int> keys
            = new System.Collections.Generic.List<int>(botDots.Keys);
        for (int i = 0; i < keys.Count; i++)
            if (!botSeen.Contains(keys[i])) botDots.Remove(keys[i]);
        BotDbgStamp = now;
    }

    /// <summary>
    /// Called from DoWindow during Repaint with the map picture rectangle, so the dots share the
    /// coordinate space of the NPC and player icons.
    /// </summary>
    void DrawBotDebug(UnityEngine.Rect rect2)
    {
        if (UnityEngine.Time.time - BotDbgStamp > 2f) return;
        if (botDots.Count == 0) return;
        if (botDbgTex == null)
        {
            botDbgTex = new UnityEngine.Texture2D(1, 1);
            botDbgTex.SetPixel(0, 0, UnityEngine.Color.white);
            botDbgTex.Apply();
        }
        float now = UnityEngine.Time.time;
        // A non-generic enumerator is used, so each Current value is cast back to float[].
        System.Collections.IEnumerator e = botDots.Values.GetEnumerator();
        while (e.MoveNext())
        {
            float[] d = (float[])e.Current;
            // u is the time since the newest snapshot divided by the previous interval, so a dot
            // trails one interval behind. Example: ticks 5 and 6 and now 6.5 give u=0.5, halfway
            // between the two positions. The clamp keeps a dot at its newest position when the
            // next snapshot is late.
            float dt = d[4] - d[5];
            float u = (dt > 0.0001f) ? (now - d[4]) / dt : 1f;
            if (u < 0f) u = 0f;
            if (u > 1f) u = 1f;
            float wx = d[0] + (d[2] - d[0]) * u;   // lerped world X (metres)
            float wy = d[1] + (d[3] - d[1]) * u;   // lerped world Z (metres)
            UnityEngine.Vector3 pt = UnityEngine.Vector3.zero;
            // Dividing by 8192 gives the normalised map space of TargetWorldMapRect. World Z
            // becomes map y.
            pt.x = wx / 8192f;
            pt.y = wy / 8192f;
            // Culling uses the target rectangle, while the placement below is relative to the
            // displayed WorldMapRect.
            if (!TargetWorldMapRect.Contains(pt)) continue;

            UnityEngine.Rect r = rect2;
            r.width = 7f; r.height = 7f;
            // The point becomes a fraction of the displayed view and is scaled to the picture with
            // the 7 px dot centred. Example: view x 0.25, width 0.5 and point x 0.5 give 0.5 × 950
            // = 475, then minus 3.5.
            pt.x -= WorldMapRect.x;
            pt.y -= WorldMapRect.y;
            r.x += pt.x / WorldMapRect.width  * rect2.width  - r.width  / 2f;
            // y is bottom-up in world space, top-down in GUI space
            r.y += rect2.height - pt.y / WorldMapRect.height * rect2.height - r.height / 2f;
            // Full UV, no borders, and a semi-transparent reddish tint on the white pixel.
            UnityEngine.Graphics.DrawTexture(r, botDbgTex, new UnityEngine.Rect(0, 0, 1, 1),
                                            0, 0, 0, 0, new UnityEngine.Color(1f, 0.25f, 0.25f, 0.9f));
        }
    }
    // ---- end bot debug overlay ----

    public static string OwnName = "WorldMapMode";
    /// <summary>
    /// A copy of the skin's "window" style with a custom background, built once in InitMode on the
    /// whole-map path.
    /// </summary>
    private UnityEngine.GUIStyle windowN;
    /// <summary>
    /// Loaded by InitMode, nulled by FreeAssets, and drawn centred at 1920×1440 behind everything
    /// in OnGUI.
    /// </summary>
    private UnityEngine.Texture BackPannel;
    /// <summary>
    /// Placeholder that OnGUI draws alone when bInsFlag is set; loaded only on that path in
    /// InitMode.
    /// </summary>
    private UnityEngine.Texture NoiseTex;
    public UnityEngine.Texture LineMap;
    public UnityEngine.Texture BlackTex;
    /// <summary>
    /// Phases of the two scan-line sweeps in DoWindow, advanced by deltaTime at 0.15 and 0.5 per
    /// second.
    /// </summary>
    private float fDeltaTime;
    private float fDeltaTime2;
    /// <summary>
    /// Indexes arrayCallFunc. An event's ElementFuncNumber picks the entry, and Max sizes the
    /// array.
    /// </summary>
    public enum FuncType
    {
        InitMode,
        SetWayPoint,
        ReceivePacket,
        Max
    }
    public delegate void ManagerFunc(CnEvent myEvent);
    /// <summary>
    /// The numeric values (Future 0, DarkLand 1, Tutorial 2, Other 3) are what iZoneIndex stores.
    /// Only Other shows the zoom controls and allows wheel and step zooming.
    /// </summary>
    public enum eZoneIndex
    {
        Future,
        DarkLand,
        Tutorial,
        Other
    }
    /// <summary>
    /// Indexes fZoomRangeX/Y and PayZone. Type1 shows the most map and Type4 the least; the three
    /// step buttons cover Type1 to Type3, and Type4 is reached through the MY VIEW button.
    /// </summary>
    public enum eZoomMode
    {
        Type1,
        Type2,
        Type3,
        Type4,
        Max,
    }
    /// <summary>
    /// Current step, Type1 by default. SetZoomRect and GetCenterPos read it, so it must be set
    /// before SetZoomRect is called.
    /// </summary>
    private eZoomMode ZoomStep;
    private UnityEngine.Texture FrameTex;

    /// <summary>
    /// Per NPC type: map icon index and display name. m_iNpcName holds the name string itself.
    /// </summary>
    private class MapNpcElement
    {
        public int m_iMapIcon;
        public string m_iNpcName;
    }

    /// <summary>
    /// Starts as Tutorial (2) until InitMode sets Other and then chooses by player position.
    /// </summary>
    public int iZoneIndex = 2;
    /// <summary>
    /// Map hit area in window-local GUI pixels. Update and GetMousePos add the window centring
    /// offset before testing it.
    /// </summary>
    public UnityEngine.Rect ClickRect = new UnityEngine.Rect(70, 60, 870, 540);
    public UnityEngine.Rect FrameRect = new UnityEngine.Rect(17, 10, 960, 630);

    /// <summary>
    /// Map picture size; screenRatio 624/950 ≈ 0.657 is the height-to-width ratio applied to the Y
    /// zoom ranges in Awake.
    /// </summary>
    UnityEngine.Vector2 screenSize = new UnityEngine.Vector2(950, 624);
    float screenRatio = (624 / 950.0f);

    /// <summary>
    /// View width and height in normalised map units for each step. Awake multiplies the Y entries
    /// by screenRatio once, so Type2 is 0.5 wide (4096 world units) and about 0.328 tall. InitMode
    /// and DoWindow set index 0 back to 1.0 on both axes.
    /// </summary>
    public float[] fZoomRangeX = { 1.0f, 0.5f, 0.25f, 0.1159668f };
    public float[] fZoomRangeY = { 1.0f, 0.5f, 0.25f, 0.1159668f };
    /// <summary>
    /// Displayed view, moved 20 % of the way to TargetWorldMapRect on each repaint. It serves as
    /// the UV rectangle for map textures and as the frame for placing icons.
    /// </summary>
    UnityEngine.Rect WorldMapRect = new UnityEngine.Rect(0, 0, 1, 1);
    /// <summary>
    /// Goal view set by zoom, pan and clamping; used for culling icons and for turning pointer
    /// fractions into map positions.
    /// </summary>
    UnityEngine.Rect TargetWorldMapRect = new UnityEngine.Rect(0, 0, 1, 1);

    /// <summary>
    /// Looping sound object that exists while an arrow button keeps bPlaySnd set.
    /// </summary>
    UnityEngine.GameObject pSndObject;

    /// <summary>
    /// Per-step map textures. PayZone is indexed by ZoomStep directly; FreeZone and DarkZone by
    /// ZoomStep minus Type3, so only Type3 and Type4 have an entry there.
    /// </summary>
    private UnityEngine.Texture[] PayZone = new UnityEngine.Texture[4];
    private UnityEngine.Texture[] FreeZone = new UnityEngine.Texture[2];
    private UnityEngine.Texture[] DarkZone = new UnityEngine.Texture[2];
    /// <summary>
    /// Cache used by GetNpc so table lookups run once per NPC type; Exit clears it.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, MapNpcElement> npcCache = new System.Collections.Generic.Dictionary<int, MapNpcElement>();
    
    public UnityEngine.GUISkin pMenuSkin = null;
    /// <summary>
    /// Player transform taken in InitMode. When it is null, the player arrow is not drawn and view
    /// jumps centre on the map origin.
    /// </summary>
    UnityEngine.Transform myuser = null;
    /// <summary>
    /// Set by the SetWayPoint event. WayPointpt is in world units, and DoWindow reads its x and z
    /// for the map and its y for the height hint.
    /// </summary>
    public bool bViewWayPoint = false;
    public UnityEngine.Vector3 WayPointpt;

    private int CurrentMapMode;
    /// <summary>
    /// Minimap NPC list taken in Start and walked by RenderMapIcons.
    /// </summary>
    private MiniMapNpc ClientNPCs;
    /// <summary>
    /// Tooltip text drawn at the pointer whenever it is non-empty. DoWindow clears it on each
    /// repaint, and SetZoomRect clears it together with MissionsNpc.
    /// </summary>
    private string NameNpc = "";
    private List<string> MissionsNpc = new List<string>();
    /// <summary>
    /// DoWindow draws the player at index 0 and the waypoint at 2. An off-view waypoint uses 3, and
    /// 28 and 29 show it more than 5 units above or below the player; NPC icons use their table
    /// index.
    /// </summary>
    public UnityEngine.Texture[] mapIcons = new UnityEngine.Texture[33];
    public UnityEngine.Texture[] LineEffect = new UnityEngine.Texture[2];

    /// <summary>
    /// Only the width and height are used, to centre the window on screen; x and y are replaced
    /// each time.
    /// </summary>
    public UnityEngine.Rect WindowRect = new UnityEngine.Rect(0f, 0f, 1036f, 654f); // Size of window
    public UnityEngine.Rect close_butRect = new UnityEngine.Rect(995, 13, 26, 26);
    public UnityEngine.Rect help_butRect = new UnityEngine.Rect(995, 608, 30, 30);
    /// <summary>
    /// Zone bounds in world units (x, z). Dividing by 8192 gives normalised bounds, e.g. Future
    /// spans 5632–7680 → 0.6875–0.9375 in x. The three rectangles do not overlap, so GetZoneIndex's
    /// order decides nothing here.
    /// </summary>
    UnityEngine.Rect FutureZoneRect = new UnityEngine.Rect(5632, 512, 2048, 2048);
    UnityEngine.Rect DarkZoneRect = new UnityEngine.Rect(1024, 5120, 2560, 2048);
    UnityEngine.Rect TutorialRect = new UnityEngine.Rect(0, 0, 1536, 1536);
    /// <summary>
    /// Drawing area of the map picture inside the window group; its size equals screenSize.
    /// </summary>
    public UnityEngine.Rect map_picRect = new UnityEngine.Rect(20, 14, 950, 624);
    public UnityEngine.Rect map_OrgRect = new UnityEngine.Rect(20, 14, 950, 624);

    /// <summary>
    /// Held-down arrow buttons that pan the target view (RepeatButton reports true while pressed).
    /// </summary>
    public UnityEngine.Rect upButton = new UnityEngine.Rect(478, 10, 40, 37);
    public UnityEngine.Rect dnButton = new UnityEngine.Rect(478, 600, 40, 37);
    public UnityEngine.Rect ltButton = new UnityEngine.Rect(17, 307, 37, 40);
    public UnityEngine.Rect rtButton = new UnityEngine.Rect(938, 307, 37, 40);

    public UnityEngine.Rect local_butRect = new UnityEngine.Rect(25, 18, 110, 18);
    public UnityEngine.Rect world_map_butRect = new UnityEngine.Rect(25, 38, 110, 18);
    /// <summary>
    /// ZoomButton[i] sits beside step i, stacked upward from Type1.
    /// </summary>
    public UnityEngine.Rect ZoomIn = new UnityEngine.Rect(25, 60, 26, 26);
    public UnityEngine.Rect ZoomBar = new UnityEngine.Rect(35, 80, 8, 60);
    public UnityEngine.Rect[] ZoomButton = { new UnityEngine.Rect(28, 110, 20, 7), new UnityEngine.Rect(28, 100, 20, 7), new UnityEngine.Rect(28, 90, 20, 7) };
    public UnityEngine.Rect ZoomOut = new UnityEngine.Rect(25, 120, 26, 26);

    private bool avlbMissionAnimPlaying = false;
    /// <summary>
    /// Created once in InitMode, kept across openings, and rendered over NPCs that offer missions.
    /// </summary>
    private SpriteSheetPlayer avlbMissIcon = null;
    
    /// <summary>
    /// Player status from InitMode, read for the level checks in the mission queries.
    /// </summary>
    private Status plrStatus;

    /// <summary>
    /// Filled in Awake with one handler for each FuncType before Max.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(uint)FuncType.Max];
    
    /// <summary>
    /// Counts FreeAssets calls; every fifth one also runs the loader's collection.
    /// </summary>
    private int openCount = 0;
    private string localmap_name = "Player Location";

    /// <summary>
    /// Cursor lock state saved when the map opens and restored by Exit.
    /// </summary>
    private bool bCursor;
    /// <summary>
    /// OnGUI sets this while an arrow is held, and the next Update consumes it. Update runs before
    /// OnGUI in a frame, so the sound object survives while the button stays down and is destroyed
    /// one frame after release.
    /// </summary>
    private bool bPlaySnd = false;
    /// <summary>
    /// When set, OnGUI draws only the placeholder picture and no controls.
    /// </summary>
    private bool bInsFlag = false;

    /// <summary>
    /// Returns the cached entry when there is one. Otherwise it reads the NPC row, then the name
    /// string when the name id is positive. A missing row still caches icon 0 and an empty name, so
    /// a failed lookup is not retried until Exit clears the cache.
    /// </summary>
    MapNpcElement GetNpc(int npcType)
    {
        MapNpcElement cached;
        if (npcCache.TryGetValue(npcType, out cached)) return cached;

        int iconIndex = 0;
        string npcName = "";

        NpcTableElement npcTableElement = TableContainer.GetTableData((int)TableContainer.Type.TBL_NPCIDX, (int)TableContainer.NPCIDX.TBL_NPC_TYPE, npcType) as NpcTableElement;

        if (npcTableElement != null)
        {
            iconIndex = npcTableElement.m_iMapIcon;
            if (npcTableElement.m_iNpcName > 0)
            {
                StringTableElement t = TableContainer.GetTableData((int)TableContainer.Type.TBL_NPCIDX, (int)TableContainer.NPCIDX.TBL_NPC_NAME_STRING, npcTableElement.m_iNpcName) as StringTableElement;
                if (t != null)
                {
                    npcName = t.m_strName;
                }
            }
        }

        MapNpcElement npcEntry = new MapNpcElement { m_iMapIcon = iconIndex, m_iNpcName = npcName };
        npcCache[npcType] = npcEntry;
        return npcEntry;
    }

    /// <summary>
    /// Runs once per instance, before any event can arrive, so the delegate table is ready for
    /// ReceiveEvent.
    /// </summary>
    private void Awake()
    {
        name = OwnName;

        arrayCallFunc[(uint)FuncType.InitMode] = InitMode;
        arrayCallFunc[(uint)FuncType.SetWayPoint] = ReceiveWayPoint;
        arrayCallFunc[(uint)FuncType.ReceivePacket] = ReceivePacket;

        // The scaling is in place, so the Y ranges keep the map picture's aspect for every later
        // view. The count of 4 matches the array length.
        for (int i = 0; i < 4;++i)
            fZoomRangeY[i] *= screenRatio;

        // Centres the view at the default Type1 step: width 1 and height ≈ 0.657 give y ≈ 0.172.
        // Copying target to displayed avoids an opening glide from the default unit rectangle.
        UnityEngine.Vector2 retPos = new UnityEngine.Vector2(0.5f, 0.5f);
        SetZoomRect(new UnityEngine.Vector3(retPos.x, retPos.y, 0.0f));
        WorldMapRect = TargetWorldMapRect;
    }

    /// <summary>
    /// Sends the map-init event to the window-manager target, then takes the minimap NPC data for
    /// icon drawing.
    /// </summary>
    private void Start()
    {
        CnEvent worldmap_event = new CnEvent((int)KeyValues.TARGET_WinMgr_EVENT, (int)WinMgrFuncEnum.WINMGR_FUNC_MAP_INIT);

        CnEvent.SendEvent(worldmap_event);

        ClientNPCs = WorldDataContainer.ms_worldDataContainer.MiniMapNpcData;
    }

    /// <summary>
    /// ElementFuncNumber must be 0, 1 or 2; any other value throws IndexOutOfRangeException.
    /// BREAK_PACKET is set after every handler returns.
    /// </summary>
    public void ReceiveEvent(CnEvent myEvent)
    {
        arrayCallFunc[myEvent.ElementFuncNumber](myEvent);

        myEvent.iReturn = (int)CnEvent.RetFlag.BREAK_PACKET;
    }

    /// <summary>
    /// Takes packet events without acting on them; ReceiveEvent still marks them handled.
    /// </summary>
    public void ReceivePacket(CnEvent myEvent)
    {

    }

    /// <summary>
    /// Slot 0 is a bool that shows or hides the marker, and slot 1 is a world-space Vector3 read
    /// only when showing. Hiding keeps the old point.
    /// </summary>
    void ReceiveWayPoint(CnEvent myEvent)
    {
        bViewWayPoint = (bool)myEvent[0];

        if (bViewWayPoint)
        {
            WayPointpt = (UnityEngine.Vector3)myEvent[1];
        }
        
    }
    /// <summary>
    /// retPos is a 0..1 fraction of the current view. It is turned into a map position with the
    /// current step's range, the step is raised, and SetZoomRect centres the smaller view there.
    /// Example: at Type1 (x 0, width 1) a fraction of 0.3 centres Type2 (width 0.5) at 0.3, giving
    /// x 0.05. Works only in the Other zone, and steps stop at Type3.
    /// </summary>
    void FuncZoomIn(UnityEngine.Vector3 retPos)
    {
        if (iZoneIndex == (int)eZoneIndex.Other)
        {
            switch (ZoomStep)
            {
                case eZoomMode.Type1:
                    {
                        SoundUtil.Playsound("height_up");
                        ZoomStep = eZoomMode.Type2;
                       
                        retPos.x = retPos.x * fZoomRangeX[(int)eZoomMode.Type1] + TargetWorldMapRect.x;
                        retPos.y = retPos.y * fZoomRangeY[(int)eZoomMode.Type1] + TargetWorldMapRect.y;

                        SetZoomRect(retPos);
                    }
                    break;
                case eZoomMode.Type2:
                    {
                        SoundUtil.Playsound("height_up");
                        ZoomStep = eZoomMode.Type3;

                        retPos.x = retPos.x * fZoomRangeX[(int)eZoomMode.Type2] + TargetWorldMapRect.x;
                        retPos.y = retPos.y * fZoomRangeY[(int)eZoomMode.Type2] + TargetWorldMapRect.y;

                        SetZoomRect(retPos);
                    }
                    break;
                case eZoomMode.Type3:
                    {
                        SoundUtil.Playsound("no_button");

                    }
                    break;
                case eZoomMode.Type4:
                    {
                        SoundUtil.Playsound("no_button");

                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Mirrors FuncZoomIn: Type2 goes to Type1 and Type3 to Type2, each centred on the pointed
    /// position. Type1 and Type4 refuse with a sound, so the wheel cannot leave the MY VIEW step;
    /// only the view buttons do that.
    /// </summary>
    void FuncZoomOut(UnityEngine.Vector3 retPos)
    {
        if (iZoneIndex == (int)eZoneIndex.Other)
        {
        switch (ZoomStep)
        {
            case eZoomMode.Type1:
                {
                    SoundUtil.Playsound("no_button");
                }
                break;
            case eZoomMode.Type2:
                {
                    SoundUtil.Playsound("height_down");
                    ZoomStep = eZoomMode.Type1;

                        retPos.x = retPos.x * fZoomRangeX[(int)eZoomMode.Type2] + TargetWorldMapRect.x;
                        retPos.y = retPos.y * fZoomRangeY[(int)eZoomMode.Type2] + TargetWorldMapRect.y;

                        SetZoomRect(retPos);
                }
                break;
            case eZoomMode.Type3:
                {
                    SoundUtil.Playsound("height_down");
                    ZoomStep = eZoomMode.Type2;

                        retPos.x = retPos.x * fZoomRangeX[(int)eZoomMode.Type3] + TargetWorldMapRect.x;
                        retPos.y = retPos.y * fZoomRangeY[(int)eZoomMode.Type3] + TargetWorldMapRect.y;

                        SetZoomRect(retPos);
                }
                break;
            case eZoomMode.Type4:
                {
                    SoundUtil.Playsound("no_button");
                }
                break;
        }
        }
    }
    /// <summary>
    /// Centre of the target view in map units, found with the current step's range. Example: Type3
    /// with x 0.4 gives 0.5 × 0.25 + 0.4 = 0.525. The step buttons call it before they change
    /// ZoomStep.
    /// </summary>
    UnityEngine.Vector3 GetCenterPos()
    {
        UnityEngine.Vector3 CenterPos = new UnityEngine.Vector3(0.5f, 0.5f, 0.0f);

        if (ZoomStep == eZoomMode.Type4)
        {
            CenterPos.x = CenterPos.x * fZoomRangeX[3] + TargetWorldMapRect.x;
            CenterPos.y = CenterPos.y * fZoomRangeY[3] + TargetWorldMapRect.y;
        }
        else if (ZoomStep == eZoomMode.Type3)
        {
            CenterPos.x = CenterPos.x * fZoomRangeX[2] + TargetWorldMapRect.x;
            CenterPos.y = CenterPos.y * fZoomRangeY[2] + TargetWorldMapRect.y;
        }
        else if (ZoomStep == eZoomMode.Type2)
        {
            CenterPos.x = CenterPos.x * fZoomRangeX[1] + TargetWorldMapRect.x;
            CenterPos.y = CenterPos.y * fZoomRangeY[1] + TargetWorldMapRect.y;
        }
        else // eZoomMode.Type1
        {
            CenterPos.x = CenterPos.x * fZoomRangeX[0] + TargetWorldMapRect.x;
            CenterPos.y = CenterPos.y * fZoomRangeY[0] + TargetWorldMapRect.y;
        }

        return CenterPos;
    }

    UnityEngine.Vector3 MousePosition;
    bool bDragging = false;
    /// <summary>
    /// Order matters: scale the mouse, handle the loop sound, stop on a system popup, then wheel,
    /// drag, release and exit keys. The popup guard comes after the sound handling, so a loop left
    /// over from a held arrow is still cleaned up.
    /// </summary>
    private void Update()
    {
        // scale the mouse position to the custom UI scale
        MousePosition = Cached.GlobalUIScaler.PositionMouseAtCustomScale(UnityEngine.Input.mousePosition);

        if (bPlaySnd)
        {
            // Created once and placed one unit in front of the main camera, so a main camera must
            // exist while an arrow is held.
            if (!pSndObject)
            {
                pSndObject = new UnityEngine.GameObject("MapMode Loop Snd");
                pSndObject.transform.position = UnityEngine.Camera.main.transform.position + UnityEngine.Camera.main.transform.forward;
                SoundUtil.PlaySoundAtPoint(pSndObject.transform,
                                           "UI Sound/Character_Rotate_Left.wav",
                                           UnityEngine.Camera.main.transform.position + UnityEngine.Camera.main.transform.forward,
                                           "SFXSound",
                                           true,
                                           cnOption.soundOption.GetSFXVolume());
            }
            bPlaySnd = false;
        }
        else
        {
            // No arrow was held during the last GUI pass, so the loop stops.
            if (pSndObject)
            {
                UnityEngine.Object.Destroy(pSndObject);
            }
        }

        // While a system popup is open, wheel, drag and exit keys are all ignored.
        if (cnSystemMessageManager.IsSysPopUp()) return;

        // The wheel zooms only in the Other zone and only when GetMousePos finds the pointer over
        // the map. A negative y delta zooms in around the pointer; anything else zooms out.
        if (UnityEngine.Event.current != null && UnityEngine.Event.current.type == UnityEngine.EventType.ScrollWheel)
		{
			if (iZoneIndex == (int)eZoneIndex.Other)
			{
                UnityEngine.Vector2 dt = UnityEngine.Event.current.delta;
                UnityEngine.Vector3 retPos = new UnityEngine.Vector3();
                if (GetMousePos(ref retPos))
                {
                if (dt.y < 0)
                {
					FuncZoomIn(retPos);
                }
                else
                {
						FuncZoomOut(retPos);
                }
            }
		}
	}

        // Dragging pans only past Type1 and inside the centred ClickRect. Speed is 0.01 at Type4
        // or in Tutorial, 0.05 at Type2, otherwise 0.03. Example: a 100 px drag at 60 fps and 0.03
        // moves about 0.05 of the map, about 410 world units.
        if (UnityEngine.Event.current != null && UnityEngine.Event.current.type == UnityEngine.EventType.MouseDrag && UnityEngine.Event.current.button == 0)
        {
            UnityEngine.Rect retRt = ClickRect;
            float fmoveSpeed = 0.03f;

            retRt.x += (UnityEngine.Screen.width - WindowRect.width) / 2f;
            retRt.y += (UnityEngine.Screen.height - WindowRect.height) / 2f;

            if ((int)ZoomStep > (int)eZoomMode.Type1 && retRt.Contains(MousePosition))
            {

                if (!bDragging)
                {
                    bDragging = true;
                }

                if( ZoomStep == eZoomMode.Type4 || iZoneIndex == (int)eZoneIndex.Tutorial )
                {
                    fmoveSpeed = 0.01f;
                }
                else if (ZoomStep == eZoomMode.Type2 )
                {
                    fmoveSpeed = 0.05f;
                }
				UnityEngine.Vector2 dt = UnityEngine.Event.current.delta;

                dt = dt * UnityEngine.Time.deltaTime * fmoveSpeed;

				// X is subtracted so the map follows the pointer. Y is added because GUI y grows
				// downward while map y grows upward.
				TargetWorldMapRect.x -= dt.x;
				TargetWorldMapRect.y += dt.y;
				ClampWorldMap();
			}
		}

        if (UnityEngine.Input.GetMouseButtonUp(0))
        {
            bDragging = false;     
        }
		
        // Escape first asks the character UI through an event and closes only when it returns 1;
        // the other key closes at once. If both are down, the Escape branch decides.
        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UI_ESCAPE) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.MORESKILLS) )
        {
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UI_ESCAPE))
            {
                CnEvent win_event = new CnEvent((int)(KeyValues.TARGET_CHARACTERUI_EVENT), (int)(CharUiFuncEnum.CHARUI_FUNC_CHARACTER_WINDOW_STATE));
                CnEvent.SendEvent(win_event);
                if (win_event.iReturn == 1)
                {
                    Exit();
                }
            }
            else
            {
                Exit();
            }
        }
    }

    /// <summary>
    /// Builds a view of the current step's size centred on retPos, clamps it into the unit square,
    /// then into the current zone. The zone clamp runs last and wins. Example: Future at Type3 has
    /// width 0.25, equal to the zone width, so x becomes exactly 0.6875. Clearing the tooltip drops
    /// names that belonged to the old view.
    /// </summary>
    void SetZoomRect( UnityEngine.Vector3 retPos )
    {
        TargetWorldMapRect = new UnityEngine.Rect(retPos.x - fZoomRangeX[(int)ZoomStep] / 2f,
                                                  retPos.y - fZoomRangeY[(int)ZoomStep] / 2f,
                                                  fZoomRangeX[(int)ZoomStep],
                                                  fZoomRangeY[(int)ZoomStep]);
        if (TargetWorldMapRect.x < 0)
        {
            TargetWorldMapRect.x = 0;
        }
        if (TargetWorldMapRect.y < 0)
        {
            TargetWorldMapRect.y = 0;
        }
        if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > 1)
        {
            TargetWorldMapRect.x = 1.0f - fZoomRangeX[(int)ZoomStep];
        }
        if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > 1)
        {
            TargetWorldMapRect.y = 1.0f - fZoomRangeY[(int)ZoomStep];
        }

        if (iZoneIndex == (int)eZoneIndex.Future)    //iZoneIndex == 0
        {
            if (TargetWorldMapRect.x < FutureZoneRect.x / 8192f)
            {
                TargetWorldMapRect.x = FutureZoneRect.x / 8192f;
            }
            if (TargetWorldMapRect.y < FutureZoneRect.y / 8192f)
            {
                TargetWorldMapRect.y = FutureZoneRect.y / 8192f;
            }
            if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > FutureZoneRect.xMax / 8192f)
            {
                TargetWorldMapRect.x = FutureZoneRect.xMax / 8192f - fZoomRangeX[(int)ZoomStep];
            }
            if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > FutureZoneRect.yMax / 8192f)
            {
                TargetWorldMapRect.y = FutureZoneRect.yMax / 8192f - fZoomRangeY[(int)ZoomStep];
            }
        }
        else if (iZoneIndex == (int)eZoneIndex.DarkLand) //iZoneIndex == 1
        {
            if (TargetWorldMapRect.x < DarkZoneRect.x / 8192f)
            {
                TargetWorldMapRect.x = DarkZoneRect.x / 8192f;
            }
            if (TargetWorldMapRect.y < DarkZoneRect.y / 8192f)
            {
                TargetWorldMapRect.y = DarkZoneRect.y / 8192f;
            }
            if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > DarkZoneRect.xMax / 8192f)
            {
                TargetWorldMapRect.x = DarkZoneRect.xMax / 8192f - fZoomRangeX[(int)ZoomStep];
            }
            if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > DarkZoneRect.yMax / 8192f)
            {
                TargetWorldMapRect.y = DarkZoneRect.yMax / 8192f - fZoomRangeY[(int)ZoomStep];
            }
        }
        else if (iZoneIndex == (int)eZoneIndex.Tutorial) //iZoneIndex == 2
        {
            if (TargetWorldMapRect.x < TutorialRect.x / 8192f)
            {
                TargetWorldMapRect.x = TutorialRect.x / 8192f;
            }
            if (TargetWorldMapRect.y < TutorialRect.y / 8192f)
            {
                TargetWorldMapRect.y = TutorialRect.y / 8192f;
            }
            if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > TutorialRect.xMax / 8192f)
            {
                TargetWorldMapRect.x = TutorialRect.xMax / 8192f - fZoomRangeX[(int)ZoomStep];
            }
            if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > TutorialRect.yMax / 8192f)
            {
                TargetWorldMapRect.y = TutorialRect.yMax / 8192f - fZoomRangeY[(int)ZoomStep];
            }
        }
        NameNpc = "";
        MissionsNpc.Clear();
    }
    /// <summary>
    /// Returns false and leaves retPos unchanged when the pointer is outside the centred ClickRect.
    /// Otherwise it writes the pointer as a fraction of the map picture. The hit test uses top-down
    /// GUI y, while the fraction starts from bottom-up mouse y, the same direction as map y.
    /// </summary>
    bool GetMousePos(ref UnityEngine.Vector3 retPos)
    {
        UnityEngine.Vector3 tmp, pos;

        tmp = MousePosition;
        pos = tmp;
        pos.y = UnityEngine.Screen.height - tmp.y;

        UnityEngine.Rect retRt = ClickRect;

        retRt.x += (UnityEngine.Screen.width - WindowRect.width) / 2f;
        retRt.y += (UnityEngine.Screen.height - WindowRect.height) / 2f;

        UnityEngine.Rect mapPicRect = map_picRect;

        // At Type1 the picture area is narrowed with the same arithmetic DoWindow uses when
        // drawing. Example: for a 2048×1024 texture, 2048/950 > 1024/624, so the spare height is
        // 624 − 475 = 149. y grows by about 49.7 and height shrinks by about 99.3. PayZone[0] must
        // be loaded.
        if (ZoomStep == eZoomMode.Type1)
        {
            if ((PayZone[0].width / map_picRect.width) > (PayZone[0].height / map_picRect.height))
            {
                float y = map_picRect.height - (PayZone[0].height * map_picRect.width / PayZone[0].width);
                float y1 = y / 3.0f;
                float y2 = y - y1;

                mapPicRect.y += y1;
                mapPicRect.height -= y2;
            }
            else
            {
                float x = map_picRect.width - (PayZone[0].width * map_picRect.height / PayZone[0].height);
                float x1 = x / 3.0f;
                float x2 = x - x1;

                mapPicRect.x += x1;
                mapPicRect.width -= x2;
            }
        }
        if (retRt.Contains(pos))
            {
                retPos.x = tmp.x - (UnityEngine.Screen.width - WindowRect.width) / 2f;
                retPos.y = tmp.y - (UnityEngine.Screen.height - WindowRect.height) / 2f;


                retPos.x -= mapPicRect.x;
                retPos.y -= mapPicRect.y;
                retPos.x /= mapPicRect.width;
                retPos.y /= mapPicRect.height;
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Update has already handled input. Here the backdrop is drawn, the instance case is handled,
    /// the GUI is disabled during popups, and the window is drawn centred.
    /// </summary>
    void OnGUI()
    {
        // apply scaled GUI
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

        // Screen sizes are ints, so the backdrop offset is halved with integer division before it
        // becomes a float.
        UnityEngine.Rect effBgRt = new UnityEngine.Rect((UnityEngine.Screen.width - 1920) / 2, (UnityEngine.Screen.height - 1440) / 2, 1920, 1440);

        UnityEngine.GUI.DrawTexture(effBgRt, BackPannel, UnityEngine.ScaleMode.ScaleToFit);

        // The instance case draws only the placeholder and returns before the close button; the
        // exit keys in Update still close the map.
        if( bInsFlag == true ) // instance Map
        {
            UnityEngine.Rect bgRt = WindowRect;

            bgRt.x = (UnityEngine.Screen.width - WindowRect.width) / 2f;
            bgRt.y = (UnityEngine.Screen.height - WindowRect.height) / 2f;
            UnityEngine.GUI.BeginGroup(bgRt);

            UnityEngine.GUI.DrawTexture(FrameRect, NoiseTex, UnityEngine.ScaleMode.ScaleToFit);
            UnityEngine.GUI.EndGroup();
            return;
        }

        if (cnSystemMessageManager.IsSysPopUp())
            UnityEngine.GUI.enabled = false;
        else
            UnityEngine.GUI.enabled = true;

        UnityEngine.GUI.skin = (UnityEngine.GUISkin)pMenuSkin;
		UnityEngine.GUI.depth = 9;

        UnityEngine.Rect windowRt = WindowRect;
        windowRt.x = (UnityEngine.Screen.width - WindowRect.width) / 2f;
        windowRt.y = (UnityEngine.Screen.height - WindowRect.height) / 2f;

        DoWindow(windowRt);

    }
    /// <summary>
    /// Takes world units (x, z), not normalised ones. The first rectangle that contains the point
    /// wins, and anything outside all three is Other.
    /// </summary>
    eZoneIndex GetZoneIndex(UnityEngine.Vector2 pt)
    {
        if (FutureZoneRect.Contains(pt))
        {
            return eZoneIndex.Future;
        }
        else if (DarkZoneRect.Contains(pt))
        {
            return eZoneIndex.DarkLand;
        }
        else if (TutorialRect.Contains(pt))
        {
            return eZoneIndex.Tutorial;
        }
        return eZoneIndex.Other;
    }
    /// <summary>
    /// Loads only textures that are missing; FreeAssets nulls them, so each opening reloads them.
    /// It then saves and unlocks the cursor and chooses zone, step and view from the player's
    /// position. The zone rectangles are tested against raw world x and z, while SetZoomRect gets
    /// them divided by 8192.
    /// </summary>
    void InitMode(CnEvent fromevent)
    {
        if (BackPannel == null)
            BackPannel = AssetLoader.Load("TutorialAssets/panelback.png", typeof(UnityEngine.Texture), true,false,true) as UnityEngine.Texture;

        if (FrameTex == null)
            FrameTex = AssetLoader.Load("TutorialAssets/Mapframe.png", typeof(UnityEngine.Texture), true, false, true) as UnityEngine.Texture;

        for (int i = 0; i < 4; i++)
        {
            if (PayZone[i] == null)
                PayZone[i] = AssetLoader.Load("TutorialAssets/payzone_00" + (i+1).ToString() + ".psd", typeof(UnityEngine.Texture), true, false, true) as UnityEngine.Texture;
        }
        for (int i = 0; i < 2; i++)
        {
            if (FreeZone[i] == null)
                FreeZone[i] = AssetLoader.Load("TutorialAssets/freezone_00" + (i+1).ToString() + ".psd", typeof(UnityEngine.Texture), true, false, true) as UnityEngine.Texture;
            if (DarkZone[i] == null)
                DarkZone[i] = AssetLoader.Load("TutorialAssets/darkland_00" + (i+1).ToString() + ".psd", typeof(UnityEngine.Texture), true, false, true) as UnityEngine.Texture;
        }

        localmap_name = WorldDataContainer.GetDongName();

        bCursor = UnityEngine.Screen.lockCursor;
        UnityEngine.Screen.lockCursor = false;

        // Also set again by ReceiveEvent after this returns.
        fromevent.iReturn = (int)CnEvent.RetFlag.BREAK_PACKET;

        myuser = UserContainer.GetPlayer();

        // Reset before the position test. Without a player, ZoomStep and the target view keep
        // whatever state they had.
        iZoneIndex = (int)eZoneIndex.Other;

        if (myuser != null)
        {
            cnOwnAvatarStatus playStatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
           
            bInsFlag = false;
            // An instance map whose episode id is zero or less shows a system message and switches
            // to the placeholder. Execution continues, so zone and view are still set.
            if (playStatus.bInsMap == true && playStatus.iEp_ID <= 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(this.gameObject,
                                                            (int)StringTableContainer2.SystemMessage.S_INSUDONG_MAP_DELETED,
                                                            "Exit",
                                                            "");

                if (NoiseTex == null)
                    NoiseTex = AssetLoader.Load("TutorialAssets/no_map.psd", typeof(UnityEngine.Texture), true, false, true) as UnityEngine.Texture;

                bInsFlag = true;
            }

            if (avlbMissIcon == null)
            {
                avlbMissIcon = CnComponentManager.AddCnComponent<SpriteSheetPlayer>(base.gameObject);
                avlbMissIcon.Init("FFRGui/Common/map_avlb_mission", 1, 17, 17);
                avlbMissIcon.SetFps(25);
                avlbMissIcon.Play(true);
            }

            plrStatus = UserContainer.GetPlayer().GetComponent(typeof(Status)) as Status;
            
            UnityEngine.Vector2 retPos = new UnityEngine.Vector2();
            retPos.x = myuser.position.x;
            retPos.y = myuser.position.z;
            
            // Future and DarkLand open at Type3, Tutorial at Type4, anything else at Type1 over
            // the whole map.
            if(FutureZoneRect.Contains(retPos))
            {
                iZoneIndex = (int)eZoneIndex.Future;
                ZoomStep = eZoomMode.Type3;

                UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;

                vec.x = myuser.position.x / 8192f;
                vec.y = myuser.position.z / 8192f;

                SetZoomRect(vec);

                Logger.Log("Future mode");
            }
            else if( DarkZoneRect.Contains(retPos) )
            {
                iZoneIndex = (int)eZoneIndex.DarkLand;
                ZoomStep = eZoomMode.Type3;

                UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;

                vec.x = myuser.position.x / 8192f;
                vec.y = myuser.position.z / 8192f;

                SetZoomRect(vec);

                Logger.Log("Darkzone mode");
            }
            else if (TutorialRect.Contains(retPos))
            {
                iZoneIndex = (int)eZoneIndex.Tutorial;
                ZoomStep = eZoomMode.Type4;

                UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;

                vec.x = myuser.position.x / 8192f;
                vec.y = myuser.position.z / 8192f;

                SetZoomRect(vec);

                Logger.Log("Tut mode");
            }
            else
            {
                ZoomStep = eZoomMode.Type1;
                // Setting index 0 back to 1.0 undoes Awake's Y scaling for Type1, so SetZoomRect
                // makes a full unit square with y at 0.
                fZoomRangeY[0] = 1.0f;
                fZoomRangeX[0] = 1.0f;
                
                UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;

                vec.x = myuser.position.x / 8192f;
                vec.y = myuser.position.z / 8192f;
                SetZoomRect(vec);

                if (windowN == null)
                {
                    windowN = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.GetStyle("window"));
                    windowN.normal.background = AssetLoader.LoadCustom("FFRGui/Common/q_select.png", typeof(UnityEngine.Texture2D), true, true) as UnityEngine.Texture2D;
                }
            }
        }
    }

    /// <summary>
    /// Only drops references; nothing is destroyed here. Every fifth call, counted across openings,
    /// also runs DongLoader.GabageCollect, and the log line is written every time.
    /// </summary>
    public void FreeAssets()
    {
        if (BackPannel != null)
            BackPannel = null;

        if (FrameTex != null)
            FrameTex = null;

        for (int i = 0; i < 4; i++)
        {
            if (PayZone[i] != null)
                PayZone[i] = null;
        }
        for (int i = 0; i < 2; i++)
        {
            if (FreeZone[i] != null)
                FreeZone[i] = null;
            if (DarkZone[i] != null)
                DarkZone[i] = null;
        }
        openCount++;
        if (openCount % 5 == 0)
        {
        DongLoader.GabageCollect();
        }
        Logger.Log("WorldMapMode Gabage Collect");
    }
    /// <summary>
    /// Clears the NPC cache, stops the loop sound, restores the saved cursor lock, and sends the
    /// close-window event to the minimap target. FreeAssets runs last, so no map texture is held
    /// until InitMode loads them again.
    /// </summary>
    void Exit()
    {
        avlbMissionAnimPlaying = false;
        npcCache.Clear();

        if (pSndObject)
        {
            UnityEngine.Object.Destroy(pSndObject);
        }

        UnityEngine.Screen.lockCursor = bCursor;

        CnEvent.SendEvent(new CnEvent((int)KeyValues.TARGET_MINIMAP_EVENT, (int)MiniMapFuncEnum.MINIMAP_FUNC_CLOSE_WINDOW));

        FreeAssets();
    }

	/// <summary>
	/// Returns null when the NPC type has no table row. Otherwise it lists missions whose giver
	/// matches, whose name id has not been taken yet, whose minimum level the player meets and that
	/// the mission manager reports available. Each is labelled like "(Lv. 05) name", with the level
	/// padded to two digits. plrStatus must be set.
	/// </summary>
	public List<string> GetNpcAvailableMissions(int npcType)
	{
		List<string> retList = new List<string>();
		List<int> iMissionNames = new List<int>();
		
		NpcTableElement npcTableElement = TableContainer.GetTableData((int)TableContainer.Type.TBL_NPCIDX, (int)TableContainer.NPCIDX.TBL_NPC_TYPE, npcType) as NpcTableElement;

        if (npcTableElement == null)
        {
            Logger.LogError("npcTableElement == null npcType" + npcType);
            return null;
        }
        
        MissionElement[] missionTable = cnMissionManager.Instance().missionscript.m_pMissionData;

        List<KeyValuePair<int, string>> tempMissionList = new List<KeyValuePair<int, string>>();

		for(int i = 0; i < missionTable.Length; i++)
		{
			MissionElement curMissionElement = missionTable[i];
			if(curMissionElement.m_iHNPCID == npcType && !iMissionNames.Contains(curMissionElement.m_iHMissionName) && 
                plrStatus.iLevel >= curMissionElement.m_iCTRReqLvMin && cnMissionManager.Instance().IsMissionAvailable(curMissionElement))
			{
                NameStringElement missionNameTableElement = TableContainer.GetTableData((int)TableContainer.Type.TBL_MISSION, (int)TableContainer.MISSIONTBL.TBL_MISSION_JP, curMissionElement.m_iHMissionName) as NameStringElement;
                string tempValue = "(Lv. " + curMissionElement.m_iCTRReqLvMin.ToString("D2") + ") " + missionNameTableElement.m_pstrNameString;
                iMissionNames.Add(curMissionElement.m_iHMissionName);
                tempMissionList.Add(new KeyValuePair<int, string>(curMissionElement.m_iCTRReqLvMin, tempValue));
            }
		}

        if (tempMissionList.Count > 0)
        {
            // Sorted by minimum level, lowest first. List.Sort is not stable, so missions with the
            // same level may change order.
            tempMissionList.Sort(delegate(KeyValuePair<int, string> a, KeyValuePair<int, string> b) { return (a.Key.CompareTo(b.Key)); });
            foreach (KeyValuePair<int, string> keyvaluepair in tempMissionList)
            {
                retList.Add(keyvaluepair.Value);
            }
        }

		return retList;		
	}
	/// <summary>
	/// Scans missions in table order and stops at the first decisive one for this NPC. Example: a
	/// level-10 player whose first matching mission requires level 2 gets false, even if a later
	/// mission would qualify. The first matching mission the player can take and the manager allows
	/// gives true.
	/// </summary>
	public bool IsMissionNpc(int npcType)
	{
		NpcTableElement npcTableElement = TableContainer.GetTableData((int)TableContainer.Type.TBL_NPCIDX, (int)TableContainer.NPCIDX.TBL_NPC_TYPE, npcType) as NpcTableElement;

		if (npcTableElement == null)
		{
			Logger.LogError("npcTableElement == null npcType" + npcType);
			return false;
		}
        
		MissionElement[] missionTable = cnMissionManager.Instance().missionscript.m_pMissionData;
		for(int i = 0; i < missionTable.Length; i++)
		{
			MissionElement curMissionElement = missionTable[i];
			if(curMissionElement.m_iHNPCID == npcType)
			{
                if (plrStatus.iLevel > 4 && curMissionElement.m_iCTRReqLvMin < 4)
                {
                    return false;
                }
                if (plrStatus.iLevel >= curMissionElement.m_iCTRReqLvMin && cnMissionManager.Instance().IsMissionAvailable(curMissionElement))
				{
                    return true;
				}
			}
		}
		return false;
	}

    // Render NPC/mission icons on the map and pick the NPC under the mouse.
    void RenderMapIcons( UnityEngine.Rect mapPicRect, UnityEngine.Vector3 mousePosition )
    {
        if  ( ClientNPCs != null && !cntutorialscript.bTutorial ) 
        {   
            foreach(MiniMapNpcElement data in ClientNPCs.m_pElements)
            {   
                UnityEngine.Vector2 pt = new UnityEngine.Vector2();
                pt.x = data.kPos.x / 8192f;
                pt.y = data.kPos.z / 8192f;

                if (TargetWorldMapRect.Contains(pt))
                {
                    UnityEngine.Rect r = mapPicRect;

                    r.width = 16;
                    r.height = 16;
                    pt.x -= WorldMapRect.x;
                    pt.y -= WorldMapRect.y;
                    
                    r.x += pt.x / WorldMapRect.width * mapPicRect.width - r.width / 2;
                    r.y += mapPicRect.height - pt.y / WorldMapRect.height * mapPicRect.height - r.height / 2;

                    MapNpcElement npcElem = GetNpc(data.m_iType);

                    // Icon 0 means no map icon, so such NPCs are neither drawn nor hoverable.
                    // Mission NPCs get the animated icon 6 px larger at every step; others are
                    // drawn only at Type4.
                    if (npcElem != null && npcElem.m_iMapIcon > 0 )
                    {
                        if( IsMissionNpc(data.m_iType))
                        {
                            if( avlbMissIcon != null )
                            {
                                avlbMissIcon.Render( new UnityEngine.Rect( r.x, r.y, r.width+6f, r.height+6f ) ); 
                            }
                        }
						else if (ZoomStep == eZoomMode.Type4)
						{
							UnityEngine.GUI.DrawTexture(r, mapIcons[npcElem.m_iMapIcon]);
						}

                        if( r.Contains(mousePosition))
                        {
                            // DoWindow clears NameNpc before calling this, so while an icon is
                            // hovered the mission list is queried again on each repaint.
                            if( NameNpc != npcElem.m_iNpcName  && NameNpc != "unknown")
                            {
                                MissionsNpc = GetNpcAvailableMissions(data.m_iType);
                            }

                            NameNpc = npcElem.m_iNpcName;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// When NebulaSpaceMap.DrawWorld returns true, nothing else is drawn. Otherwise the map layers
    /// are drawn only on Repaint, in order: map texture, icons and hover text, waypoint, bot dots,
    /// player arrow, line map, scan lines. The frame, arrows, zoom and view buttons and labels are
    /// outside that block so they receive input events.
    /// </summary>
    void DoWindow( UnityEngine.Rect wRect )
    {
        
        if (NebulaSpaceMap.DrawWorld(this,wRect) == true)  
        {
            return;
        }

        UnityEngine.GUI.BeginGroup(wRect);
        UnityEngine.Rect bgRt = wRect;

        bgRt.x = 0;
        bgRt.y = 0;
        
        UnityEngine.GUI.Box(bgRt, "");
        if (UnityEngine.GUI.Button(close_butRect, "", UnityEngine.GUI.skin.GetStyle("CloseButton")) )
        {
            SoundUtil.ButtonSound();
            Exit();
        }
        
        if (UnityEngine.GUI.Button(help_butRect, "", UnityEngine.GUI.skin.GetStyle("Help")))
        {
            SoundUtil.ButtonSound();

            CnEvent helpEvent = new CnEvent((int)KeyValues.TARGET_PETCOMPANIONUI_EVENT, (int)(PCUI_FuncEnum.PCUI_SHOW_HELP));
            CnEvent.SendEvent(helpEvent, 15);
        }

        if (UnityEngine.Event.current.type == UnityEngine.EventType.Repaint)
        {
            // Converts the pointer to window-local, top-down coordinates for the icon hover tests.
            UnityEngine.Vector3 tmpMapMousePosition = MousePosition;

            tmpMapMousePosition.y = UnityEngine.Screen.height - tmpMapMousePosition.y;
            tmpMapMousePosition.x -= (UnityEngine.Screen.width - WindowRect.width) / 2f;
            tmpMapMousePosition.y -= (UnityEngine.Screen.height - WindowRect.height) / 2f;

            // Moves 20 % of the remaining distance per repaint, so the speed depends on frame
            // rate. Example: x from 0 toward 0.5 goes 0.1, 0.18, 0.244, and so on.
            WorldMapRect.x = TargetWorldMapRect.x * 0.2f + WorldMapRect.x * 0.8f;
            WorldMapRect.y = TargetWorldMapRect.y * 0.2f + WorldMapRect.y * 0.8f;
            WorldMapRect.width = TargetWorldMapRect.width * 0.2f + WorldMapRect.width * 0.8f;
            WorldMapRect.height = TargetWorldMapRect.height * 0.2f + WorldMapRect.height * 0.8f;

            UnityEngine.Rect mrect = map_picRect;

            // Future and Tutorial both use FreeZone. The displayed view serves as the UV
            // rectangle, so each texture spans the whole map in UV 0..1, and it is tinted gray.
            if (iZoneIndex == (int)eZoneIndex.Future || iZoneIndex == (int)eZoneIndex.Tutorial)
            {
                UnityEngine.Graphics.DrawTexture(mrect, FreeZone[(int)ZoomStep - (int)eZoomMode.Type3], WorldMapRect, 0, 0, 0, 0, UnityEngine.Color.gray);
            }
            else if (iZoneIndex == (int)eZoneIndex.DarkLand)
            {
                UnityEngine.Graphics.DrawTexture(mrect, DarkZone[(int)ZoomStep - (int)eZoomMode.Type3], WorldMapRect, 0, 0, 0, 0, UnityEngine.Color.gray);
            }
            else
            {
                // At Type1, a black fill goes behind the letterboxed picture, and the index-0
                // ranges are set to 1.0 again on each repaint.
                if (ZoomStep == eZoomMode.Type1)
                {
                    UnityEngine.Graphics.DrawTexture(mrect, BlackTex);
                    fZoomRangeY[0] = 1.0f;
                    fZoomRangeX[0] = 1.0f;

                    if ((PayZone[0].width / map_picRect.width) > (PayZone[0].height / map_picRect.height))
                    {
                        float y = map_picRect.height - (PayZone[0].height * map_picRect.width / PayZone[0].width);
                        float y1 = y / 3.0f;
                        float y2 = y - y1;

                        mrect.y += y1;
                        mrect.height -= y2;
                    }
                    else
                    {
                        float x = map_picRect.width - (PayZone[0].width * map_picRect.height / PayZone[0].height);
                        float x1 = x / 3.0f;
                        float x2 = x - x1;

                        mrect.x += x1;
                        mrect.width -= x2;
                    }
                }
                UnityEngine.Graphics.DrawTexture(mrect, PayZone[(int)ZoomStep], WorldMapRect, 0, 0, 0, 0, UnityEngine.Color.gray);
            }

            // At Type4 only the NPC icons supply hover text; no area name is asked for.
            if (ZoomStep == eZoomMode.Type4)
            {
                NameNpc = "";

                UnityEngine.Rect screenWorldRect = new UnityEngine.Rect(0, 0, 0, 0);
                if (myuser)
                {
                    screenWorldRect.x = myuser.position.x / 8192f - screenSize.x * 0.5f / 8192f;
                    screenWorldRect.y = myuser.position.z / 8192f - screenSize.y * 0.5f / 8192f;
                    screenWorldRect.width = screenSize.x / 8192f;
                    screenWorldRect.height = screenSize.y / 8192f;
                }

                RenderMapIcons(mrect, tmpMapMousePosition);
            }
            else
            {
                // set this on entry so mouse might be over any icon in the rendering loop
                NameNpc = "";
                UnityEngine.Vector3 retPos = new UnityEngine.Vector3();
                RenderMapIcons(mrect, tmpMapMousePosition);

                // Turns the pointer fraction into map units through the target view, then into
                // world units. It sends the point in slot 0 and reads the name back from slot 0
                // and the zone from slot 1; that reply replaces any name set during icon hover.
                if ( myuser && GetMousePos(ref retPos))
                {
                    retPos.x *= TargetWorldMapRect.width;
                    retPos.y *= TargetWorldMapRect.height;
                    retPos.x += TargetWorldMapRect.x;
                    retPos.y += TargetWorldMapRect.y;

                    UnityEngine.Vector2 tempPos = new UnityEngine.Vector2(retPos.x * 8192f, retPos.y * 8192f);
                    CnEvent minimapGetData = new CnEvent((int)KeyValues.TARGET_WORLDDATA_EVENT, (int)MiniMapFuncEnum.MINIMAP_FUNC_GETDATA);
                    minimapGetData[0] = tempPos;
                    CnEvent.SendEvent(minimapGetData);

                    NameNpc = (string)minimapGetData[0];
                    string zoneName = (string)minimapGetData[1];

                    // On the whole map, names inside the localised Future and Darklands zones are
                    // hidden.
                    if (iZoneIndex == (int)eZoneIndex.Other) //WM_DARK_MAP
                    {
                        if (zoneName.Contains(WorldDataContainer.GetLocalZoneName("The Future")) || zoneName.Contains(WorldDataContainer.GetLocalZoneName("The Darklands")) )
                        {
                            NameNpc = "";
                        }
                    }
                    zoneName = zoneName.ToUpper();
                }
            }

            if (bViewWayPoint)
            {
                UnityEngine.Vector3 retPos = UnityEngine.Vector3.zero;
                retPos.x = WayPointpt.x / 8192f;
                retPos.y = WayPointpt.z / 8192f;
                UnityEngine.Vector2 WayPos = new UnityEngine.Vector2(WayPointpt.x, WayPointpt.z);
                // Drawn only when the waypoint's zone matches the open zone; outside all three
                // rectangles counts as Other.
                if ((int)GetZoneIndex(WayPos) == iZoneIndex)
                {
                    // The point is held to the edges of the displayed view, so an off-view
                    // waypoint sits on the border; bclamp records that.
                    bool bclamp = false;
                    if (retPos.x < WorldMapRect.xMin)
                    {
                        retPos.x = WorldMapRect.xMin;
                        bclamp = true;
                    }
                    if (retPos.y < WorldMapRect.yMin)
                    {
                        retPos.y = WorldMapRect.yMin;
                        bclamp = true;
                    }
                    if (retPos.x > WorldMapRect.xMax)
                    {
                        retPos.x = WorldMapRect.xMax;
                        bclamp = true;
                    }
                    if (retPos.y > WorldMapRect.yMax)
                    {
                        retPos.y = WorldMapRect.yMax;
                        bclamp = true;
                    }

                    UnityEngine.Rect r = mrect;

                    r.width = 16;
                    r.height = 16;
                    retPos.x -= WorldMapRect.x;
                    retPos.y -= WorldMapRect.y;

                    r.x += retPos.x / WorldMapRect.width * mrect.width - r.width / 2;
                    r.y += mrect.height - retPos.y / WorldMapRect.height * mrect.height - r.height / 2;

				        if (bclamp)
				        {
						// Direction from the picture centre to the marker, normalised by picture
						// size, in degrees (using 3.14 for pi) plus 90. Example: the middle of the
						// right edge gives about 0 + 90 = 90.
						float rVecX = (r.x + r.width / 2 - (mrect.x + mrect.width / 2)) / mrect.width;
						float rVecY = (r.y + r.height / 2 - (mrect.y + mrect.height / 2)) / mrect.height;
						float fAngle = UnityEngine.Mathf.Atan2(rVecY, rVecX) * 180 / 3.14f;
						fAngle += 90f;
                        // rotate about the position relative to the scaled UI
                        UnityEngine.Vector2 pivot = new UnityEngine.Vector2(r.x + 8, r.y + 8);
                        // The pivot is scaled because the GUI matrix includes the UI scaler. The
                        // same rotation is undone right after drawing, so later drawing is not
                        // rotated.
                        UnityEngine.GUIUtility.RotateAroundPivot( fAngle, Cached.GlobalUIScaler.GetScaledPoint( pivot));
                        UnityEngine.Graphics.DrawTexture(r, mapIcons[3]);
						fAngle = 0f - fAngle;

                        pivot = new UnityEngine.Vector2( r.x + 8, r.y + 8 );
                        UnityEngine.GUIUtility.RotateAroundPivot(fAngle, Cached.GlobalUIScaler.GetScaledPoint(pivot));
					}
                else  if (WayPointpt.y > myuser.transform.position.y + 5f)
                    {
                        UnityEngine.Graphics.DrawTexture(r, mapIcons[28]);
                }
                else if (WayPointpt.y < myuser.transform.position.y - 5f)
                    {
                        UnityEngine.Graphics.DrawTexture(r, mapIcons[29]);
                }
					else
					{
				    UnityEngine.Graphics.DrawTexture(r, mapIcons[2]);
			        }
                }
            }
            // Bot dots are drawn after the waypoint, so the player arrow drawn next sits on top.
            DrawBotDebug(mrect);

            if (myuser != null)
            {
                UnityEngine.Vector3 retPos = UnityEngine.Vector3.zero;
                retPos.x = myuser.position.x / 8192f;
                retPos.y = myuser.position.z / 8192f;

                // The arrow turns by the player's yaw in degrees and is rotated back afterwards.
                if (TargetWorldMapRect.Contains(retPos))
                {
                    UnityEngine.Rect r = mrect;

                    r.width = 16;
                    r.height = 16;
                    retPos.x -= WorldMapRect.x;
                    retPos.y -= WorldMapRect.y;

                    r.x += retPos.x / WorldMapRect.width * mrect.width - r.width / 2;
                    r.y += mrect.height - retPos.y / WorldMapRect.height * mrect.height - r.height / 2;

                    UnityEngine.Vector3 tmp = myuser.rotation.eulerAngles;
                    float fAngle = tmp.y;
                    // Rotate about a point relative to the new scale
                    UnityEngine.Vector2 pivot = new UnityEngine.Vector2(r.x + 8, r.y + 8);
                    UnityEngine.GUIUtility.RotateAroundPivot(fAngle, Cached.GlobalUIScaler.GetScaledPoint(pivot));
                    UnityEngine.Graphics.DrawTexture(r, mapIcons[0]);
                    fAngle = 0f - tmp.y;
                    pivot = new UnityEngine.Vector2(r.x + 8, r.y + 8); // reset pivot
                    UnityEngine.GUIUtility.RotateAroundPivot(fAngle, Cached.GlobalUIScaler.GetScaledPoint(pivot));
                }
            }

            UnityEngine.Graphics.DrawTexture(mrect, LineMap);

            UnityEngine.Rect lineRect = mrect;
            lineRect.width = mrect.width;
            lineRect.height = LineEffect[0].height;

            // The first band wraps once it has moved its own height past the bottom, and starts
            // fully above the top. Example with a 64 px band and a 624 px picture: phase 0.05
            // gives −32.8, UV y 0.5125, UV height 0.4875, height 31.2. A cycle takes about (1 +
            // 64/624)/0.15 ≈ 7.35 s.
            fDeltaTime += UnityEngine.Time.deltaTime * 0.15f;
            if (fDeltaTime > 1.0f + lineRect.height / mrect.height)
            {
                fDeltaTime = 0.0f;
            }

            float Deltay = fDeltaTime * mrect.height - lineRect.height;

            UnityEngine.Rect uvrect = new UnityEngine.Rect(0.0f, 0.0f, 1.0f, 1.0f);

            if (Deltay < 0)
            {
                uvrect.y -= Deltay / lineRect.height;
                uvrect.height += Deltay / lineRect.height;
                lineRect.height += Deltay;
                Deltay = 0;
            }
            // Near the bottom, the band and its UV height are cut to the remaining picture height.
            if (Deltay > mrect.height - lineRect.height)
            {
                float x1 = mrect.height - Deltay;
                uvrect.height = x1 / lineRect.height;
                lineRect.height = x1;
            }

            lineRect.y += Deltay;
            UnityEngine.Graphics.DrawTexture(lineRect, LineEffect[0], uvrect, 0, 0, 0, 0);

            lineRect = mrect;
            lineRect.width = mrect.width;
            lineRect.height = LineEffect[1].height;

            // The second band cycles every 2 s and stops at the bottom edge without UV clipping.
            fDeltaTime2 += UnityEngine.Time.deltaTime * 0.5f;
            if (fDeltaTime2 > 1f)
            {
                fDeltaTime2 = 0f;
            }
            Deltay = UnityEngine.Mathf.Min(mrect.height - lineRect.height, fDeltaTime2 * mrect.height);
            lineRect.y += Deltay;

            UnityEngine.Graphics.DrawTexture(lineRect, LineEffect[1]);
        }


        // The frame goes over the map layers, outside the Repaint block.
        UnityEngine.GUI.DrawTexture(FrameRect, FrameTex);

        // Panning speed is the step's range divided by 8 per second. Example: at Type2, 0.5/8 =
        // 0.0625 of the map per second, about 512 world units. It clamps to the unit square and to
        // the Future or DarkLand bounds, but not to Tutorial.
        if (UnityEngine.GUI.RepeatButton(dnButton, "", UnityEngine.GUI.skin.GetStyle("dn_arrow")))
        {
            bPlaySnd = true;
            TargetWorldMapRect.y -= fZoomRangeY[(int)ZoomStep] / 8192f * 1024 * UnityEngine.Time.deltaTime;
            if (TargetWorldMapRect.y <= 0.0f )
            {
                TargetWorldMapRect.y = 0.0f;
            }
            if (iZoneIndex == (int)eZoneIndex.Future)
            {
                if (TargetWorldMapRect.y < FutureZoneRect.y / 8192f)
                {
                    TargetWorldMapRect.y = FutureZoneRect.y / 8192f;
                }

            }
            else if (iZoneIndex == (int)eZoneIndex.DarkLand)
            {
                if (TargetWorldMapRect.y < DarkZoneRect.y / 8192f)
                {
                    TargetWorldMapRect.y = DarkZoneRect.y / 8192f;
                }
            }
        }

        if (UnityEngine.GUI.RepeatButton(upButton, "", UnityEngine.GUI.skin.GetStyle("up_arrow")))
        {
            bPlaySnd = true;
            TargetWorldMapRect.y += fZoomRangeY[(int)ZoomStep] / 8192f * 1024 * UnityEngine.Time.deltaTime;

            if (TargetWorldMapRect.y + TargetWorldMapRect.height > 1.0f)
            {
                TargetWorldMapRect.y = 1.0f - TargetWorldMapRect.height;
            }

            if (iZoneIndex == (int)eZoneIndex.Future )
            {
                if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > FutureZoneRect.yMax / 8192f)
                {
                    TargetWorldMapRect.y = FutureZoneRect.yMax / 8192f - fZoomRangeY[(int)ZoomStep];
                }
            }
            else if (iZoneIndex == (int)eZoneIndex.DarkLand)
            {
                if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > DarkZoneRect.yMax / 8192f)
                {
                    TargetWorldMapRect.y = DarkZoneRect.yMax / 8192f - fZoomRangeY[(int)ZoomStep];
                }
            }
        }
        if (UnityEngine.GUI.RepeatButton(ltButton, "", UnityEngine.GUI.skin.GetStyle("left_arrow")))
        {
            bPlaySnd = true;
            TargetWorldMapRect.x -= fZoomRangeX[(int)ZoomStep] / 8192f * 1024 * UnityEngine.Time.deltaTime;
            if (TargetWorldMapRect.x <= 0.0f)
            {
                TargetWorldMapRect.x = 0.0f;
            }
            if (iZoneIndex == (int)eZoneIndex.Future)
            {
                if (TargetWorldMapRect.x < FutureZoneRect.x / 8192f)
                {
                    TargetWorldMapRect.x = FutureZoneRect.x / 8192f;
                }
            }
            else if (iZoneIndex == (int)eZoneIndex.DarkLand)
            {
                if (TargetWorldMapRect.x < DarkZoneRect.x / 8192f)
                {
                    TargetWorldMapRect.x = DarkZoneRect.x / 8192f;
                }
            }
        }
        if (UnityEngine.GUI.RepeatButton(rtButton, "", UnityEngine.GUI.skin.GetStyle("right_arrow")))
        {
            bPlaySnd = true;
            TargetWorldMapRect.x += fZoomRangeX[(int)ZoomStep] / 8192f * 1024 * UnityEngine.Time.deltaTime;
            if (TargetWorldMapRect.x + TargetWorldMapRect.width > 1.0f)
            {
                TargetWorldMapRect.x = 1.0f - TargetWorldMapRect.width;
            }
            if (iZoneIndex == (int)eZoneIndex.Future)
            {
                if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > FutureZoneRect.xMax / 8192f)
                {
                    TargetWorldMapRect.x = FutureZoneRect.xMax / 8192f - fZoomRangeX[(int)ZoomStep];
                }
            }
            else if (iZoneIndex == (int)eZoneIndex.DarkLand)
            {
                if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > DarkZoneRect.xMax / 8192f)
                {
                    TargetWorldMapRect.x = DarkZoneRect.xMax / 8192f - fZoomRangeX[(int)ZoomStep];
                }
            }
        }

        // Zoom controls appear only in the Other zone. They are drawn disabled at Type4, and
        // GUI.enabled is put back afterward.
        if (iZoneIndex == (int)eZoneIndex.Other)
        {

            UnityEngine.GUI.Label(ZoomBar, "", UnityEngine.GUI.skin.GetStyle("zoom_bar"));
			bool bBeforeEnable = UnityEngine.GUI.enabled;
			if (ZoomStep == eZoomMode.Type4)
			{
				UnityEngine.GUI.enabled = false;
			}
            // Zooms out around the view centre instead of the pointer.
            if (UnityEngine.GUI.Button(ZoomOut, "", UnityEngine.GUI.skin.GetStyle("zoom_out")))
            {
                SoundUtil.ButtonSound();

                UnityEngine.Vector3 retPos;
                retPos = new UnityEngine.Vector3(0.5f, 0.5f, 0.0f);

                FuncZoomOut(retPos);
            }
            // Three buttons cover Type1 to Type3. The current step is a label. A click jumps
            // directly, keeping the centre from GetCenterPos read before ZoomStep changes.
            for (int i = 0; i < (int)eZoomMode.Max - 1; i++)
            {
                if (i == (int)ZoomStep)
                {
                    UnityEngine.GUI.Label(ZoomButton[i], "", UnityEngine.GUI.skin.GetStyle("zoom_select"));
                }
                else
                {
                    if (UnityEngine.GUI.Button(ZoomButton[i], "", UnityEngine.GUI.skin.GetStyle("zoom_but")))
                    {
                        SoundUtil.ButtonSound();
                        if (iZoneIndex == (int)eZoneIndex.Other)
                        {
                            UnityEngine.Vector3 retPos;
                            retPos = GetCenterPos();
                            ZoomStep = (eZoomMode)i;
                            SetZoomRect(retPos);
                        }
                    }
                }
            }
            if (UnityEngine.GUI.Button(ZoomIn, "", UnityEngine.GUI.skin.GetStyle("zoom_in")))
            {
                SoundUtil.ButtonSound();

                UnityEngine.Vector3 retPos;
                retPos = new UnityEngine.Vector3(0.5f, 0.5f, 0.0f);

                FuncZoomIn(retPos);
            }
            UnityEngine.GUI.enabled = bBeforeEnable;
        }

        // In MY VIEW, WORLD VIEW goes back to Type1 on the whole map or Type3 in a zone, centred
        // on the player. It does nothing in Tutorial.
        if (ZoomStep == eZoomMode.Type4)
        {

            if (UnityEngine.GUI.Button(world_map_butRect, TextManager.GetStr("WORLD VIEW"), UnityEngine.GUI.skin.GetStyle("view_but")))
            {
                if (iZoneIndex != (int)eZoneIndex.Tutorial)
                {
                    SoundUtil.ButtonSound();
                    if (iZoneIndex == (int)eZoneIndex.Other)//WM_DARK_MAP
                    {
                        ZoomStep = eZoomMode.Type1;
                    }
                    else
                    {
                        ZoomStep = eZoomMode.Type3;
                    }
                    UnityEngine.Vector3 retPos = UnityEngine.Vector3.zero;

                    if (myuser != null)
                    {
                        retPos.x = myuser.transform.position.x / 8192f;
                        retPos.y = myuser.transform.position.z / 8192f;
                    }

                    SetZoomRect(retPos);
                }
            }
            UnityEngine.GUI.Label(local_butRect, TextManager.GetStr("MY VIEW") , UnityEngine.GUI.skin.GetStyle("view_off"));

        }
        else
        {

            // MY VIEW jumps to Type4 centred on the player, or on the map origin when there is
            // none.
            if (UnityEngine.GUI.Button(local_butRect, TextManager.GetStr("MY VIEW"), UnityEngine.GUI.skin.GetStyle("view_but")))
            {
                SoundUtil.ButtonSound();
                ZoomStep = eZoomMode.Type4;

                UnityEngine.Vector3 retPos = UnityEngine.Vector3.zero;

                if (myuser != null)
                {
                    retPos.x = myuser.transform.position.x / 8192f;
                    retPos.y = myuser.transform.position.z / 8192f;
                }

                SetZoomRect(retPos);
            }
            UnityEngine.GUI.Label(world_map_butRect, TextManager.GetStr("WORLD VIEW"), UnityEngine.GUI.skin.GetStyle("view_off"));
        }


        UnityEngine.GUI.Label(new UnityEngine.Rect(55, 616, 110, 20), TextManager.GetStr("current location") + ":", UnityEngine.GUI.skin.GetStyle("sfont"));
        UnityEngine.GUI.Label(new UnityEngine.Rect(170, 616, 270, 20), localmap_name, UnityEngine.GUI.skin.GetStyle("gray"));

        // The group ends before the tooltip, so the tooltip uses screen coordinates with mouse y
        // flipped to top-down.
        UnityEngine.GUI.EndGroup();

        if (NameNpc.Length > 0 )
        {
            UnityEngine.GUI.Label(new UnityEngine.Rect(MousePosition.x, UnityEngine.Screen.height - MousePosition.y, 200, 20), NameNpc, UnityEngine.GUI.skin.GetStyle("window"));
  
            // Mission lines appear only at Type4, each 20 px lower than the one before, under the
            // name.
            if (MissionsNpc.Count > 0 && NameNpc != "unknown" && ZoomStep == eZoomMode.Type4)
            {
                for (int i = 0; i < MissionsNpc.Count; i++)
                {
                    UnityEngine.GUI.Label(new UnityEngine.Rect(MousePosition.x, UnityEngine.Screen.height - (MousePosition.y - (20 * (1 + i))), 200, 20), MissionsNpc[i], UnityEngine.GUI.skin.GetStyle("window"));
                }
            }
                
        }

    }

    /// <summary>
    /// Used after drag panning. Y and then X are held to the unit square and to the Future or
    /// DarkLand bounds, but not to Tutorial. Each lower clamp runs before its upper clamp, so the
    /// upper bound wins when they conflict.
    /// </summary>
    void ClampWorldMap()
    {
        // 상하 좌우 Clampp
        if (TargetWorldMapRect.y <= 0.0f)
        {
            TargetWorldMapRect.y = 0.0f;
        }
        if (iZoneIndex == (int)eZoneIndex.Future)
        {
            if (TargetWorldMapRect.y < FutureZoneRect.y / 8192f)
            {
                TargetWorldMapRect.y = FutureZoneRect.y / 8192f;
            }

        }
        else if (iZoneIndex == (int)eZoneIndex.DarkLand)
        {
            if (TargetWorldMapRect.y < DarkZoneRect.y / 8192f)
            {
                TargetWorldMapRect.y = DarkZoneRect.y / 8192f;
            }
        }

        if (TargetWorldMapRect.y + TargetWorldMapRect.height > 1.0f)
        {
            TargetWorldMapRect.y = 1.0f - TargetWorldMapRect.height;
        }
        if (iZoneIndex == (int)eZoneIndex.Future)
        {
            if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > FutureZoneRect.yMax / 8192f)
            {
                TargetWorldMapRect.y = FutureZoneRect.yMax / 8192f - fZoomRangeY[(int)ZoomStep];
            }
        }
        else if (iZoneIndex == (int)eZoneIndex.DarkLand)
        {
            if (TargetWorldMapRect.y + fZoomRangeY[(int)ZoomStep] > DarkZoneRect.yMax / 8192f)
            {
                TargetWorldMapRect.y = DarkZoneRect.yMax / 8192f - fZoomRangeY[(int)ZoomStep];
            }
        }

        if (TargetWorldMapRect.x <= 0.0f)
        {
            TargetWorldMapRect.x = 0.0f;
        }
        if (iZoneIndex == (int)eZoneIndex.Future)
        {
            if (TargetWorldMapRect.x < FutureZoneRect.x / 8192f)
            {
                TargetWorldMapRect.x = FutureZoneRect.x / 8192f;
            }
        }
        else if (iZoneIndex == (int)eZoneIndex.DarkLand)
        {
            if (TargetWorldMapRect.x < DarkZoneRect.x / 8192f)
            {
                TargetWorldMapRect.x = DarkZoneRect.x / 8192f;
            }
        }

        if (TargetWorldMapRect.x + TargetWorldMapRect.width > 1.0f)
        {
            TargetWorldMapRect.x = 1.0f - TargetWorldMapRect.width;
        }
        if (iZoneIndex == (int)eZoneIndex.Future)
        {
            if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > FutureZoneRect.xMax / 8192f)
            {
                TargetWorldMapRect.x = FutureZoneRect.xMax / 8192f - fZoomRangeX[(int)ZoomStep];
            }
        }
        else if (iZoneIndex == (int)eZoneIndex.DarkLand)
        {
            if (TargetWorldMapRect.x + fZoomRangeX[(int)ZoomStep] > DarkZoneRect.xMax / 8192f)
            {
                TargetWorldMapRect.x = DarkZoneRect.xMax / 8192f - fZoomRangeX[(int)ZoomStep];
            }
        }
    }
}
