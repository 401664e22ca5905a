/*
 * Runs the transport selection window. An InitMode event picks the world map, loads the
 * transportation table, builds the destination list and centres the map on the start point. OnGUI
 * then draws the list and a zoomable map; picking a row retargets the map through SelectTrans, and
 * the go button calls Trans, which starts the warp effect. Update sends the warp request 1.5
 * seconds later and fades the screen, and bWarp and bSend keep the window hidden meanwhile.
 * ReceivePacket either shows an error and brings the window back, or on teleport success closes it
 * through Exit and dismounts the avatar.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class cnTrans : MonoBehaviour
{
    /// <summary>
    /// Handler slots for ReceiveEvent. Max is not a handler but the array length, so a new handler
    /// needs a value before Max and a registration in Awake.
    /// </summary>
    public enum FuncType
    {
        InitMode,
        ReceivePacket,
        IsFuture,
        Max
    }

    public delegate void ManagerFunc(CnEvent myEvent);

    static public string OwnName = "TransportMode";
    /// <summary>
    /// Indexed by FuncType and filled in Awake; ReceiveEvent calls whatever sits at the event's
    /// function number.
    /// </summary>
    ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];

    public Texture WorldMap;
    public Texture LineMap;
    public Texture[] LineEffect = new Texture[2];
    public GameObject pCameraPrefab;

    private GameObject pCamera = null;
    private cnOwnAvatarStatus ownstatus;

    public GUISkin pMenuSkin;
    private Status Npcstatus;
    private bool bCursor;
    /// <summary>
    /// Part of the world map texture now shown, in normalized 0..1 map space (world x/z divided by
    /// 8192). DoWindow eases it toward TargetWorldMapRect on each repaint.
    /// </summary>
    Rect WorldMapRect = new Rect(0, 0, 1, 1);
    /// <summary>
    /// The view SelectTrans wants the map to end up at, in the same normalized space as
    /// WorldMapRect.
    /// </summary>
    Rect TargetWorldMapRect = new Rect(0, 0, 1, 1);
    /// <summary>
    /// True from Trans until Update sends the request 1.5 seconds later. While set, OnGUI hides the
    /// window and the exit key is ignored.
    /// </summary>
    bool bWarp;
    public Texture BackWindow;

    public Texture RegWarpIcon;
    public Texture SelWarpIcon;
    public Texture UnRegWarpIcon;

    public Texture StartIcon;

    public Texture BloomSelectIcon;
    public Texture BloomIcon;
    public Texture BlommIconU;
		
    public Texture Monkey;
    public Texture Bubble;

    /// <summary>
    /// Window layout in GUI pixels; the close, map and go rects are relative to the group that
    /// DoWindow opens at the window's position.
    /// </summary>
    public Rect WindowRect = new Rect(0, 0, 1036, 654);
    public Rect close_butRect = new Rect(995, 8, 32, 32);
    public Rect map_picRect = new Rect(390, 10, 590, 630);
    public Rect gotoRect = new Rect(213, 604, 132, 26);
    public Rect SelectRect = new Rect(20, 148, 340, 445);

    /// <summary>
    /// Zone bounds in world x/z units. Dividing by 8192 turns them into map space; for example
    /// FutureZoneRect.x 5632 becomes 0.6875.
    /// </summary>
    Rect FutureZoneRect = new Rect(5632, 512, 2150.4f, 2150.4f);
	Rect DarkZoneRect = new Rect(1024,5120,2560,2048);
	Rect TutorialRect = new Rect(0, 0, 1536, 1536);
		
    /// <summary>
    /// One row of the destination list: the table element to send, display text, icons, and the
    /// destination in world x/z units (vPos), which is divided by 8192 when drawn.
    /// </summary>
    class TransportEl
    {
        public TransportationElement element;
        public string name;
        public string region;
        public string Taros;
        public bool bEnable;
        public Texture Icon;
        public Texture MapIcon;
        public Vector2 vPos;
    }
    /// <summary>
    /// Holds only TransportEl objects. It is rebuilt by GetWarpList and indexed by iSelectTrans,
    /// where -1 means nothing is selected.
    /// </summary>
    ArrayList TransportList = new ArrayList();
    int iSelectTrans = -1;

    /// <summary>
    /// Set from the InitMode event. True selects the follower list and sends the item's eIL and
    /// slot with the request; false uses the NPC's own routes.
    /// </summary>
    bool isItemUse;
    int eIL;
    int iSlotNum;

    TransportationTableScript tScript;
    Vector2 kStartPos;
    Vector2 kTargetPos;
    /// <summary>
    /// Time.time when Trans started the warp; Update sends the request once 1.5 seconds have
    /// passed.
    /// </summary>
    float fStartTimer;

    /// <summary>
    /// True while a warp request is with the server. A failure reply clears it so the window can be
    /// used again.
    /// </summary>
    bool bSend;

    int iTransType;
    public Texture tempIcon;
    public Texture TarosIcon;

	
    /// <summary>
    /// Running positions of the two line bands that scroll over the map, advanced in DoWindow.
    /// </summary>
    float fDeltaTime;
    float fDeltaTime2;

    bool bDarkZone;
	bool bFuture;

    /// <summary>
    /// Where the start marker is drawn, in world x/z units; set by GetWarpList.
    /// </summary>
    Vector2 vStartLocation;
    /// <summary>
    /// Scroll offset of the destination list. Both the mouse wheel in Update and the scroll view in
    /// DoLeft change it.
    /// </summary>
    Vector2 scrollPos;

    /// <summary>
    /// Registers the handlers and creates the camera that InitMode points at the NPC and DoLeft
    /// draws as a portrait.
    /// </summary>
    void Awake()
    {
        name = OwnName;
        arrayCallFunc[(int)FuncType.InitMode] = new ManagerFunc(InitMode);
        arrayCallFunc[(int)FuncType.ReceivePacket] = new ManagerFunc(ReceivePacket);
        arrayCallFunc[(int)FuncType.IsFuture] = new ManagerFunc(IsFuture);
        pCamera = Instantiate(pCameraPrefab) as GameObject;

    }

    void Start()
    {
    }

    /// <summary>
    /// Event layout: slot 0 holds the NPC transform on the NPC route, slot 1 the item flag, and
    /// slots 2 and 3 eIL and the slot number when an item is used. The map and bFuture are set
    /// first, then the table script, the NPC status and ownstatus, because GetWarpList reads all of
    /// them.
    /// </summary>
    void InitMode(CnEvent myEvent)
    {
        isItemUse = (bool)myEvent[1];

        if (isItemUse)
		{
            eIL = (int)myEvent[2];
            iSlotNum = (int)myEvent[3];
        }
        else
		{
            // Fixed values sent with every NPC-route request; on the item route they come from the
            // event instead.
            eIL = 4;
            iSlotNum = 0;
        }

        CnEvent kPlayerEvent = new CnEvent((int)EventInterface.ManagerInterface, (int)ManagerInterface.GetPlayer);
        CnEvent.SendEvent(kPlayerEvent);
        Transform playertransform = (Transform)kPlayerEvent[0];
        Vector2 vPlayerPoi = new Vector2();
        vPlayerPoi.x = playertransform.position.x;
        vPlayerPoi.y = playertransform.position.z;
        // The player's position picks the map: the future or tutorial area gets its own texture,
        // otherwise the dark zone map or the default map.
        if (IsFuture())
        {
            bFuture = true;
            WorldMap = AssetLoader.Load("TutorialAssets/freezone_002.psd", typeof(Texture), true, false, true) as Texture;
        }
        else
        {

            bFuture = false;
            if (DarkZoneRect.Contains(vPlayerPoi))
            {
                bDarkZone = true;
                WorldMap = AssetLoader.Load("TutorialAssets/darkland_002.psd", typeof(Texture), true, false, true) as Texture;
            }
            else
            {
                bDarkZone = false;
                WorldMap = AssetLoader.Load("TutorialAssets/payzone_004.psd", typeof(Texture), true, false, true) as Texture;
            }

        }

        CnEvent kTableEvent = new CnEvent((int)EventInterface.TableScriptInterface, (int)TableScriptInterface.GetTableScript);
        CnEvent.SendEvent(kTableEvent, TableContainer.TableObject.TransportationTable);
        tScript = (TransportationTableScript)kTableEvent[0];

        // Saves the cursor lock so Exit can restore it, since Update unlocks the cursor every
        // frame while the window is open.
        bCursor = Screen.lockCursor;
        bWarp = false;
        Send(false);
        if (!isItemUse)
		{
            // On the NPC route slot 0 must hold the NPC; its x/z position becomes both the start
            // point and the initial map centre.
            Transform NPC = (Transform)myEvent[0];
            if (NPC)
            {
                Npcstatus = NPC.GetComponent(typeof(Status)) as Status;
            }
            if (pCamera)
            {
                pCamera.SendMessage("SetAvatar", NPC);
            }
            kStartPos.x = NPC.transform.position.x;
            kStartPos.y = NPC.transform.position.z;
            kTargetPos = kStartPos;
        }
        else
        {
            kStartPos.x = playertransform.position.x;
            kStartPos.y = playertransform.position.z;
            kTargetPos = kStartPos;
        }

        ownstatus = playertransform.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

        GetWarpList();

        // SelectTrans(-1) centres the view on kTargetPos, which equals the start point here.
        // Because nothing is selected it also snaps WorldMapRect, so the map opens without easing
        // in.
        iSelectTrans = -1;
        SelectTrans(-1);

        // The panel background is loaded only once and kept for later openings.
        if (BackWindow == null)
        {
            BackWindow = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
        }
    }

    /// <summary>
    /// Event form of the zone test; the answer goes back in slot 0 of the same event.
    /// </summary>
    void IsFuture(CnEvent myEvent)
    {
        myEvent[0] = IsFuture();
    }

    /// <summary>
    /// True when the player's x/z position lies in the future zone or the tutorial area. Both rects
    /// are in world units, so no scaling is needed.
    /// </summary>
    bool IsFuture()
    {
        CnEvent kPlayerEvent = new CnEvent((int)EventInterface.ManagerInterface, (int)ManagerInterface.GetPlayer);
        CnEvent.SendEvent(kPlayerEvent);
        Transform playertransform = (Transform)kPlayerEvent[0];
        Vector2 vPlayerPoi = new Vector2();
        vPlayerPoi.x = playertransform.position.x;
        vPlayerPoi.y = playertransform.position.z;
        return FutureZoneRect.Contains(vPlayerPoi) || TutorialRect.Contains(vPlayerPoi);
    }
	
    /// <summary>
    /// Counts FreeAssets calls over the whole life of the component.
    /// </summary>
    int openCount = 0;

    /// <summary>
    /// Runs the loader's collection only on every fifth call (calls 5, 10, 15 and so on), while the
    /// log line is written on each call.
    /// </summary>
    public void FreeAssets()
    {
        openCount++;

        if (openCount % 5 == 0)
        {

            DongLoader.GabageCollect();
        }
        Logger.Log("cnTrans Gabage Collect");

    }
		
	public void ReceiveEvent(CnEvent myEvent)
    {
        arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
    }

    /// <summary>
    /// Checks ten times, 0.2 seconds apart, about two seconds in all. Each check that still finds
    /// the avatar on a vehicle sends another vehicle-off request and a hint check.
    /// </summary>
    IEnumerator GetOffVehicleCheck()
    {
        Transform ownUser = UserContainer.GetPlayer();

        cnAvatarAnimation pAvatarAni = ownUser.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

        for (int i = 0; i < 10; i++)
        {
            if (pAvatarAni.iVehicle > 0)
            {
                sP_CL2FE_REQ_PC_VEHICLE_OFF packet = new sP_CL2FE_REQ_PC_VEHICLE_OFF();

                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VEHICLE_OFF)), (uint)FECL_TYPE.P_CL2FE_REQ_PC_VEHICLE_OFF, packet);
                cnFirstUseSysManager.CheckCondition((int)cnFirstUseSysManager.hintType.GETOVERTOOLTIP);
            }
            yield return new WaitForSeconds(0.2f);
        }

        yield return null;
    }

    /// <summary>
    /// Handles the two replies to a warp request. Setting iReturn to 1 marks the packet as handled;
    /// other packet types are left alone.
    /// </summary>
    public void ReceivePacket(CnEvent myEvent)
    {
        csSocketData pSocket = (csSocketData)myEvent[0];

        if (pSocket == null)
        {
            return;
        }

        uint dwType = pSocket.GetPacketType();

        // On failure each error code maps to a system message. Movement packets are allowed again,
        // since SendTrans had stopped them, and bSend is cleared so OnGUI shows the window again.
        if (dwType == (uint)FECL_TYPE.P_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL)
        {
            sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL kWarpReply = pSocket.GetStructT<sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL>(0);
            if (kWarpReply.iErrorCode == (int)CI_ERROR.CI_NO_ENOUGH_MONEY)
            {
                cnSystemMessageManager.SendSystemMessageBox(gameObject, 161);

            }
            else if (kWarpReply.iErrorCode == (int)CI_ERROR.CI_INVALID_COST)
            {
                cnSystemMessageManager.SendSystemMessageBox(gameObject, 116);
            }
            else if (kWarpReply.iErrorCode == (int)CI_ERROR.CI_NOTEXIST_SEGAAPBILL)
            {
                cnSystemMessageManager.SendSystemMessageBox(gameObject, 162);
            }
            else
            {
                cnSystemMessageManager.SendSystemMessageBox(gameObject, 163);
            }
            myEvent.iReturn = 1;

            cnAvatarThirdPersonMove pMove = ownstatus.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
            pMove.bEnableSendPacket = true;
            Send(false);
        }
        else if (dwType == (uint)FECL_TYPE.P_FE2CL_GM_REP_PC_TELEPORT_SUCC)
        {
            // On success the window is closed first, then the sound plays and the dismount check
            // starts.
            Exit();
            myEvent.iReturn = 1;

            SoundUtil.Playsound("Action_Sucess");
            StartCoroutine(GetOffVehicleCheck());
        }
    }

    void Update()
    {
        // Forced every frame so the mouse stays free for the window; Exit puts back the state
        // saved in InitMode.
        Screen.lockCursor = false;

        // The warp wait. Trans sets bWarp and the timer, and this block fires once, 1.5 seconds
        // later; clearing bWarp and setting bSend keeps it from firing again.
        if (bWarp && !bSend)
        {
            if (Time.time - fStartTimer > 1.5f)
            {
                TransportEl TargetInfo = (TransportEl)TransportList[iSelectTrans];

                // An item warp sends NPC id 0 and the end location as the transport id. An NPC
                // warp sends the NPC's id and the route's vehicle id.
                if (isItemUse)
                    SendTrans(0, TargetInfo.element.m_iEndLocation);
                else
                    SendTrans(Npcstatus.iID, TargetInfo.element.m_iVehicleID);

                Send(true);
                bWarp = false;

                CnEvent kFadeEvent = new CnEvent((int)EventInterface.GUIInterface, (int)GUIInterface.Fade);
                kFadeEvent[0] = eFadeType.WIn;
                CnEvent.SendEvent(kFadeEvent);

            }
        }

        // The exit key closes the window only when the GUI reports an action is allowed, no warp
        // is pending or sent, and no system popup is open.
        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Exit))
        {
            CnEvent kActionEvent = new CnEvent((int)EventInterface.GUIInterface, (int)GUIInterface.IsAction);
            CnEvent.SendEvent(kActionEvent);
            if (kActionEvent.iReturn == 1)
            {
                if (!bWarp)
                {
                    if (!bSend)
                    {
                        if (cnSystemMessageManager.IsSysPopUp() == false)
                        {
                            Exit();
                        }
                    }
                }
            }

        }

        // Wheel input is clamped to one step either way, at 75 pixels a step; a positive value
        // scrolls the list up.
        scrollPos.y -= Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.MouseScroll), -1, 1) * 75;

    }

    /// <summary>
    /// Checks run in order: a selection exists, the destination is registered, and the player's
    /// Taros cover m_iCost. Any failure shows a message and changes nothing. On success Trans only
    /// starts the warp; the request itself goes out from Update.
    /// </summary>
    public void Trans()
    {
        if (iSelectTrans < 0)
            return;

        TransportEl TargetInfo = (TransportEl)TransportList[iSelectTrans];

        if (!TargetInfo.bEnable)
        {
            cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 161);
            return;
        }

        if (ownstatus.iTaros < TargetInfo.element.m_iCost)
        {
            cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 116);
            return;
        }

        GameCondition.SetUpdateCoolTime((int)cnFirstUseSysManager.hintType.TELEPORT);

        bWarp = true;
        fStartTimer = Time.time;

        cnPlayerCamera pCamera = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
        pCamera.EndSubTarget();

        // The effect plays at the player's own transform, not at the NPC's.
        StartCoroutine(LoadWarpEffect(ownstatus.transform));

        // Voice and warp sound play only when an NPC status is known, and the voice also needs the
        // NPC's string table.
        if (Npcstatus)
        {
            NpcMoveController nSC = Npcstatus.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
            if (nSC && nSC.pStringTable != null)
            {
                AvatarUtil.CallVoicePlay(Npcstatus.transform, nSC.pStringTable.m_strComment2, eVoice.MoveOK);


            }

            SoundUtil.Playsound(Npcstatus.transform, "Transportation_Warp");
        }
    }

    /// <summary>
    /// Waits one frame at a time for the effect's bundle to load, then places the effect at the
    /// user's position and rotation. A null request skips the wait.
    /// </summary>
    IEnumerator LoadWarpEffect(Transform myuser)
    {
        AssetBundleRequest effectRequest = EffectController.PreloadEffect(394);

        if (effectRequest != null)
        {
            while (!effectRequest.isDone)
            {
                yield return 0;
            }
        }

        EffectController.InstantiateEffect(394, myuser.position, myuser.rotation);
    }

    /// <summary>
    /// Builds the warp request with the eIL and slot values saved in InitMode and sends it. It then
    /// stops the avatar's movement packets; a failure reply turns them back on.
    /// </summary>
    public void SendTrans(int npcID, int iTransID)
    {
        sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION packet = new sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION();
        packet.iNPC_ID = npcID;
        packet.iTransporationID = iTransID;

        packet.iSlotNum = iSlotNum;
        packet.eIL = eIL;

        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION)), (uint)FECL_TYPE.P_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION, packet);

        cnAvatarThirdPersonMove pMove = ownstatus.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
        pMove.bEnableSendPacket = false;
    }

    /// <summary>
    /// Rebuilds TransportList in one of three modes and sets iTransType, which SelectTrans and the
    /// drawing code read. The NPC table entry is read only on the NPC route, so Npcstatus must
    /// already be set; with no table script the list stays empty.
    /// </summary>
    public void GetWarpList()
    {
        NpcTableElement ttable = new NpcTableElement();
        if (!isItemUse)
        {
            CnEvent kTableEvent = new CnEvent((int)EventInterface.TableScriptInterface, (int)TableScriptInterface.GetTableElement);
            CnEvent.SendEvent(kTableEvent, TableContainer.TableObject.NpcTable, NpcTableScript.Type.GetID, Npcstatus.iTableID);
            ttable = (NpcTableElement)kTableEvent[0];
        }

        TransportList.Clear();

        if (tScript == null)
            return;

        // Routes owned by this NPC, placed through the broomstick tables. vStartLocation is
        // rewritten for each match, so the last matching route sets the start marker.
        if (!isItemUse && ttable.m_iNpcType == (int)AvatarRank.WYVER)
        {
					
            iTransType = (int)TransportationManager.TransportType.UPRISERS;		
            TransportationElement[] tempT = tScript.m_pTransportationData;

            int len = tempT.Length;
            for (int i = 0; i < len; i++)
            {
                TransportationElement element = tempT[i];
                if (element.m_iNPCID == Npcstatus.iTableID)
                {
                    Texture tempicon = AvatarUtil.GetIconTexture(tScript.m_pTransIcon[tScript.m_pBroomstickLocation[element.m_iEndLocation].m_iIcon]);
                    vStartLocation.x = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[element.m_iStartLocation].m_iXpos);
                    vStartLocation.y = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[element.m_iStartLocation].m_iYpos);
                    TransportEl pTransInfo = new TransportEl();
                    pTransInfo.element = element;
                    pTransInfo.name = tScript.m_pBroomstickString[element.m_iEndLocation].m_pstrLocationName;
                    pTransInfo.Taros = element.m_iCost.ToString();
                    pTransInfo.bEnable = false;
                    if (tempicon)
                    {
                        pTransInfo.Icon = tempicon;
                    }
                    else
                    {
                        pTransInfo.Icon = tempIcon;
                    }
                    pTransInfo.vPos = new Vector2();
                    pTransInfo.vPos.x = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[element.m_iEndLocation].m_iXpos);
                    pTransInfo.vPos.y = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[element.m_iEndLocation].m_iYpos);

                    // Asks the minimap for the region name at this position; the name comes back
                    // in slot 1.
                    CnEvent kMiniMapEvent = new CnEvent((int)EventInterface.MiniMapInterface, (int)MiniMapInterface.GetUnitRegion);

                    kMiniMapEvent[0] = pTransInfo.vPos;
                    CnEvent.SendEvent(kMiniMapEvent);
                    pTransInfo.region = (string)kMiniMapEvent[1];

                    // Registration bits are split over two 64-bit words, and the subtraction binds
                    // before the shift. Locations 1 to 63 use word 0, bit location-1; 64 and above
                    // use word 1, bit location-64. For example location 5 tests bit 4 of word 0,
                    // and location 70 tests bit 6 of word 1. Location 0 is never enabled.
                    if (element.m_iEndLocation > 63)
                    {
                        if ((ownstatus.aWyvernLocationFlag[1] & (((Int64)1) << element.m_iEndLocation - 64)) != 0)
                            pTransInfo.bEnable = true;
                    }
                    else if (element.m_iEndLocation > 0)
                    {
                        if ((ownstatus.aWyvernLocationFlag[0] & (((Int64)1) << element.m_iEndLocation - 1)) != 0)
                            pTransInfo.bEnable = true;
                    }
                    if (pTransInfo.bEnable)
                    {
                        pTransInfo.MapIcon = BloomIcon;
                    }
                    else
                    {
                        pTransInfo.MapIcon = BlommIconU;
                    }
                    TransportList.Add(pTransInfo);
                }
            }
			
        }
        else if (isItemUse)			//폴로모드
        {
            // Every broomstick location in the current area becomes a row: zone 1 on the future
            // map, zones 2 or 3 otherwise. The start marker is the player's own position.
            iTransType = (int)TransportationManager.TransportType.FOLLOWERS;
            TransportLocationElement[] tempT = tScript.m_pBroomstickLocation;
            int len = tempT.Length;

            for (int i = 0; i < len; i++)
            {
                TransportLocationElement element = tempT[i];

                if ((bFuture && element.m_iZone == 1) || (!bFuture && (element.m_iZone == 2 || element.m_iZone == 3)))
                {
                    Texture tempicon = AvatarUtil.GetIconTexture(tScript.m_pTransIcon[element.m_iIcon]);

                    CnEvent kPlayerEvent = new CnEvent((int)EventInterface.ManagerInterface, (int)ManagerInterface.GetPlayer);
                    CnEvent.SendEvent(kPlayerEvent);
                    Transform playertransform = (Transform)kPlayerEvent[0];

                    vStartLocation.x = playertransform.position.x;
                    vStartLocation.y = playertransform.position.z;

                    // A made-up element with cost 0, vehicle 1 and the location id as end
                    // location. Update sends that location id as the transport id.
                    TransportationElement pEl = new TransportationElement();
                    TransportEl pTransInfo = new TransportEl();
                    pEl.m_iCost = 0;
                    pEl.m_iVehicleID = 1;
                    pEl.m_iEndLocation = element.m_iLocationID;
                    pTransInfo.element = pEl;
                    pTransInfo.name = tScript.m_pBroomstickString[element.m_iLocationID].m_pstrLocationName;

                    pTransInfo.Taros = "0";
                    pTransInfo.bEnable = false;
                    if (tempicon)
                    {
                        pTransInfo.Icon = tempicon;
                    }
                    else
                    {
                        pTransInfo.Icon = tempIcon;
                    }
                    pTransInfo.vPos = new Vector2();
                    pTransInfo.vPos.x = CoordUtil.Distance_SToC(element.m_iXpos);
                    pTransInfo.vPos.y = CoordUtil.Distance_SToC(element.m_iYpos);

                    CnEvent kMiniMapEvent = new CnEvent((int)EventInterface.MiniMapInterface, (int)MiniMapInterface.GetUnitRegion);

                    kMiniMapEvent[0] = pTransInfo.vPos;
                    CnEvent.SendEvent(kMiniMapEvent);
                    pTransInfo.region = (string)kMiniMapEvent[1];

                    // Same two-word registration test as in the upriser branch, but registered
                    // rows get the warp icons.
                    if (pEl.m_iEndLocation > 63)
                    {
                        if ((ownstatus.aWyvernLocationFlag[1] & (((Int64)1) << pEl.m_iEndLocation - 64)) != 0)
                            pTransInfo.bEnable = true;
                    }
                    else if (pEl.m_iEndLocation > 0)
                    {
                        if ((ownstatus.aWyvernLocationFlag[0] & (((Int64)1) << pEl.m_iEndLocation - 1)) != 0)
                            pTransInfo.bEnable = true;
                    }
                    if (pTransInfo.bEnable)
                    {
                        pTransInfo.MapIcon = RegWarpIcon;
                    }
                    else
                    {
                        pTransInfo.MapIcon = UnRegWarpIcon;
                    }
                    TransportList.Add(pTransInfo);
					
                }
            }
			
        }
        else
        {
			
            // The default NPC route: routes owned by this NPC, placed through the warp location
            // tables.
            iTransType = (int)TransportationManager.TransportType.CYPHERS;
            TransportationElement[] tempT = tScript.m_pTransportationData;
            int len = tempT.Length;

            for (int i = 0; i < len; i++)
            {
                TransportationElement element = tempT[i];
                if (element.m_iNPCID == Npcstatus.iTableID)
                {

                    Texture tempicon = AvatarUtil.GetIconTexture(tScript.m_pTransIcon[tScript.m_pTransportationWarpLocation[element.m_iEndLocation].m_iIcon]);
                    vStartLocation.x = CoordUtil.Distance_SToC(tScript.m_pTransportationWarpLocation[element.m_iStartLocation].m_iXpos);
                    vStartLocation.y = CoordUtil.Distance_SToC(tScript.m_pTransportationWarpLocation[element.m_iStartLocation].m_iYpos);
                    TransportEl pTransInfo = new TransportEl();
                    pTransInfo.element = element;
                    pTransInfo.name = tScript.m_pTransportationWarpString[element.m_iEndLocation].m_pstrLocationName;
                    pTransInfo.Taros = element.m_iCost.ToString();
                    pTransInfo.bEnable = false;
                    if (tempicon)
                    {
                        pTransInfo.Icon = tempicon;
                    }
                    else
                    {
                        pTransInfo.Icon = tempIcon;
                    }
                    pTransInfo.vPos = new Vector2();
                    pTransInfo.vPos.x = CoordUtil.Distance_SToC(tScript.m_pTransportationWarpLocation[element.m_iEndLocation].m_iXpos);
                    pTransInfo.vPos.y = CoordUtil.Distance_SToC(tScript.m_pTransportationWarpLocation[element.m_iEndLocation].m_iYpos);

                    CnEvent kMiniMapEvent = new CnEvent((int)EventInterface.MiniMapInterface, (int)MiniMapInterface.GetUnitRegion);

                    kMiniMapEvent[0] = pTransInfo.vPos;
                    CnEvent.SendEvent(kMiniMapEvent);
                    pTransInfo.region = (string)kMiniMapEvent[1];

                    // Warp registration uses one int bit mask. Location n tests bit n-1, so
                    // location 3 tests the value 4; location 0 is never enabled.
                    if (element.m_iEndLocation > 0)
                    {

                        if ((ownstatus.iWarpLocationFlag & (1 << element.m_iEndLocation - 1)) != 0)
                            pTransInfo.bEnable = true;								
                    }

                    if (pTransInfo.bEnable)
                    {
                        pTransInfo.MapIcon = RegWarpIcon;
                    }
                    else
                    {
                        pTransInfo.MapIcon = UnRegWarpIcon;
                    }
                    TransportList.Add(pTransInfo);
                    Logger.Log("add transportation");

                }
            }
        }
    }

    /// <summary>
    /// Ends the camera sub target, restores the cursor lock saved in InitMode, asks the GUI to
    /// destroy this window and counts one FreeAssets call.
    /// </summary>
    public void Exit()
    {
        Logger.Log("end transport");
        cnPlayerCamera pCamera = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
        pCamera.EndSubTarget();

        Screen.lockCursor = bCursor;
        CnEvent.SendEvent(new CnEvent((int)EventInterface.GUIInterface, (int)GUIInterface.DestroyGUI));

        FreeAssets();
    }

    /// <summary>
    /// Draws nothing while a warp is pending or sent, which hides the window for that time.
    /// Otherwise the window is centred on screen after the UI scale is applied.
    /// </summary>
    void OnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

        if (!bWarp && !bSend)
        {
            GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440), BackWindow, ScaleMode.ScaleToFit);

            // Controls are disabled while a system message popup is open.
            if (cnSystemMessageManager.IsSysPopUp() || bWarp)
                GUI.enabled = false;
            else
                GUI.enabled = true;

            GUI.skin = pMenuSkin;
            GUI.depth = 9;
            Rect tempRect = WindowRect;
            tempRect.x = (Screen.width - WindowRect.width) / 2;
            tempRect.y = (Screen.height - WindowRect.height) / 2;
            DoWindow(tempRect);
        }
    }

    /// <summary>
    /// Sets the target view. The zoom size (sx, sy) depends on the mode and map, and the centre
    /// comes from the chosen destination or, for -1, from kTargetPos. An index at or past the end
    /// of the list is ignored.
    /// </summary>
    void SelectTrans(int index)
    {
        if (TransportList.Count <= index)
            return;

        float tx, ty, sx, sy;
        if (index >= 0)
        {
            iSelectTrans = index;
            TransportEl TargetInfo = (TransportEl)TransportList[index];
            if (iTransType == (int)TransportationManager.TransportType.UPRISERS)
            {
                tx = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[TargetInfo.element.m_iEndLocation].m_iXpos);
                ty = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[TargetInfo.element.m_iEndLocation].m_iYpos);

                // The upriser view and the future map use these sizes, half of the default ones,
                // so the map shows at twice the zoom.
                sx = 0.28805431f;
                sy = 0.30758337f;
            }
            else
            {
                // For a follower destination outside the future map, the map texture switches
                // between the dark zone map and the default map to match the destination.
                if (isItemUse)
                {
                    Vector3 v3Pos = new Vector3();

                    // The location's table coordinates are scaled as shown before the dark zone
                    // test; only x and y take part in Rect.Contains.
                    v3Pos.x = tScript.m_pBroomstickLocation[TargetInfo.element.m_iEndLocation].m_iXpos / 100;
                    v3Pos.y = tScript.m_pBroomstickLocation[TargetInfo.element.m_iEndLocation].m_iYpos / 100;
                    v3Pos.z = tScript.m_pBroomstickLocation[TargetInfo.element.m_iEndLocation].m_iZpos / 10;

                    if (!bFuture)
                    {
                        if (DarkZoneRect.Contains(v3Pos))
                        {
                            bDarkZone = true;
                            WorldMap = AssetLoader.Load("TutorialAssets/darkland_002.psd", typeof(Texture), true, false, true) as Texture;
                        }
                        else
                        {
                            bDarkZone = false;
                            WorldMap = AssetLoader.Load("TutorialAssets/payzone_004.psd", typeof(Texture), true, false, true) as Texture;
                        }
                    }

                    tx = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[TargetInfo.element.m_iEndLocation].m_iXpos);
                    ty = CoordUtil.Distance_SToC(tScript.m_pBroomstickLocation[TargetInfo.element.m_iEndLocation].m_iYpos);

                }
                else
                {
                    tx = CoordUtil.Distance_SToC(tScript.m_pTransportationWarpLocation[TargetInfo.element.m_iEndLocation].m_iXpos);
                    ty = CoordUtil.Distance_SToC(tScript.m_pTransportationWarpLocation[TargetInfo.element.m_iEndLocation].m_iYpos);

                }

                if(bFuture)
                {
                    sx = 0.28805431f;
                    sy = 0.30758337f;
                }
                else
                {
                sx = 0.5761086f;
                sy = 0.6151668f;
                }
            }

            kTargetPos.x = tx;
            kTargetPos.y = ty;
        }
        else
        {
            if (iTransType == (int)TransportationManager.TransportType.UPRISERS)
            {
                sx = (float)0.28805431f;
                sy = (float)0.30758337f;
            }
            else if(bFuture)
            {
                sx = (float)0.28805431f;
                sy = (float)0.30758337f;
            }
            else
            {
                sx = 0.5761086f;
                sy = 0.6151668f;
            }
            tx = kTargetPos.x;
            ty = kTargetPos.y;
        }

        // Centres the view on the target in map space. For example tx 4096 with sx 0.5761086 gives
        // x = 0.5 - 0.288 = 0.212.
        TargetWorldMapRect = new Rect(tx / 8192 - sx / 2, ty / 8192 - sy / 2, sx, sy);

        // Keeps the view inside the future zone, which spans x 0.6875 to 0.95 in map space. The
        // view (sx 0.288) is wider than the zone (0.2625), so the right-edge test runs last and
        // sets x to 0.662.
        if(bFuture)
        {
            if(TargetWorldMapRect.x < FutureZoneRect.x/8192)
            {
                TargetWorldMapRect.x = FutureZoneRect.x/8192;
            }
            if(TargetWorldMapRect.y < FutureZoneRect.y/8192)
            {
                TargetWorldMapRect.y = FutureZoneRect.y/8192;
            }
            if(TargetWorldMapRect.x + sx > FutureZoneRect.xMax/8192)
            {
                TargetWorldMapRect.x = FutureZoneRect.xMax/8192-sx;
            }
            if(TargetWorldMapRect.y + sy > FutureZoneRect.yMax/8192)
            {
                TargetWorldMapRect.y =  FutureZoneRect.yMax/8192-sy;
            }
        }
        else
        {
            // Elsewhere the view is kept inside the whole 0..1 map. For example tx 100 gives a
            // negative x, which is raised to 0.
            if(TargetWorldMapRect.x < 0)
            {
                TargetWorldMapRect.x = 0;
            }
            if(TargetWorldMapRect.y < 0)
            {
                TargetWorldMapRect.y = 0;
            }
            if(TargetWorldMapRect.x + sx > 1)
            {
                TargetWorldMapRect.x = 1-sx;
            }
            if(TargetWorldMapRect.y + sy > 1)
            {
                TargetWorldMapRect.y =  1-sy;
            }
        }

        // With nothing selected the shown view jumps straight to the target. Once a row is chosen,
        // DoWindow eases toward it instead.
        if (iSelectTrans < 0)
            WorldMapRect = TargetWorldMapRect;
    }


    /// <summary>
    /// Draws the left panel inside the window group: portrait, prompt, the scrolling destination
    /// list and the go button. Rows are 82 pixels apart, so the scroll content is count*82+10
    /// pixels high.
    /// </summary>
    void DoLeft(Rect wRect)
    {
        GUI.Label(new Rect(17, 65, 343, 577), "", GUI.skin.GetStyle("left_box"));

		// The NPC route shows the live camera portrait; the other modes show a fixed image.
		if(iTransType == (int)TransportationManager.TransportType.CYPHERS)
		{
			AvatarUtil.DrawCamera(new Rect(20, 34, 90, 90), pCamera.GetComponent(typeof(Camera)) as Camera, GlobalUIScaler.GUIAnchor.Center);
		}else
		{
    		GUI.DrawTexture(new Rect(20, 124-Monkey.height, Monkey.width, Monkey.height), Monkey);
		}
        GUI.DrawTexture(new Rect(127, 53, 200, 44), Bubble);

        GUI.color = Color.black;
        GUI.Label(new Rect(182, 65, 140, 20), TextManager.GetStr("WHERE TO?"), GUI.skin.GetStyle("bigfont16"));
        GUI.color = Color.white;

        Rect view = wRect;
        Vector2 Pos = scrollPos;
        Rect ScrollRect = new Rect(0, 0, wRect.width - 18, TransportList.Count * 82 + 10);

		
		
        // The custom scroll view wraps the rows; GUI.EndScrollView below closes it.
        scrollPos = PriteLioScrollWheel.Begin(view, Pos, ScrollRect);

        int i = 0;
        foreach (TransportEl TInfo in TransportList)
        {
            bool selected = false;
			
            // Only registered rows react to clicks. Unregistered ones draw a half-transparent
            // button whose result is ignored, and show an Unregistered label in place of the cost.
            if (TInfo.bEnable)
            {
                selected = GUI.Button(new Rect(10, i * 82 + 5, 295, 75), "", GUI.skin.GetStyle("sel_box"));
                GUI.color = Color.white;
                if (i == iSelectTrans)
                {
                    GUI.Label(new Rect(9, (i * 82) - 1 + 5, 297, 77), "", GUI.skin.GetStyle("sel_frame"));
                    GUI.color = Color.yellow;
								
                }

                GUI.Label(new Rect(93, 14 + i * 82 + 5, 200, 20), TInfo.name, GUI.skin.GetStyle("bigfont14"));
                GUI.Label(new Rect(93, 34 + i * 82 + 5, 200, 20), TInfo.region, GUI.skin.GetStyle("bigfont14"));
                // The cost turns red when the player's Taros are below it. For item use the cost
                // and Taros icon are hidden.
                if (ownstatus.iTaros < TInfo.element.m_iCost)
                {
                    GUI.color = Color.red;
                }
                else
                {
                    GUI.color = Color.white;
                }

                if(!isItemUse)

                    GUI.Label(new Rect(143, 50 + i * 82 + 5, 130, 25), TInfo.Taros, GUI.skin.GetStyle("rightText"));//calculate
                GUI.color = Color.white;
				
                if(!isItemUse)
                {
                    GUI.Label(new Rect(273, 50 + i * 82, 31, 31), TarosIcon, GUI.skin.GetStyle("rightText"));//calculate
                }

                GUI.Label(new Rect(18, i * 82 + 5 + 5, 64, 64), TInfo.Icon, GUI.skin.GetStyle("icon_box"));
            }
            else
            {
                Color c = Color.white;
                c.a = 0.5f;

                GUI.color = c;
                GUI.Button(new Rect(10, i * 82 + 5, 295, 75), "", GUI.skin.GetStyle("sel_box"));

                GUI.Label(new Rect(93, 14 + i * 82 + 5, 200, 20), TInfo.name, GUI.skin.GetStyle("bigfont14"));
                GUI.Label(new Rect(93, 34 + i * 82 + 5, 200, 20), TInfo.region, GUI.skin.GetStyle("bigfont14"));
                GUI.Label(new Rect(143, 50 + i * 82 + 5, 130, 25), TextManager.GetStr("Unregistered"), GUI.skin.GetStyle("rightText"));

                GUI.Label(new Rect(18, i * 82 + 5 + 5, 64, 64), TInfo.Icon, GUI.skin.GetStyle("icon_box"));
                GUI.color = Color.white;
            }

            // Clicking the row that is already selected does nothing; clicking another row
            // retargets the map.
            if (selected && i != iSelectTrans)
            {
                SelectTrans(i);
            }
            i++;
        }

        GUI.EndScrollView();

        // With nothing selected a message and a failure sound play; otherwise Trans runs its own
        // checks.
        if (GUI.Button(gotoRect, TextManager.GetStr("GO NOW") + "!"))
        {
            if (iSelectTrans == -1)
            {
                cnSystemMessageManager.SendSystemMessageBox(gameObject, 148);
                SoundUtil.Playsound("Action_Failure01");
                return;
            }
            SoundUtil.Playsound("Transportation_Warp");
            Trans();
        }
                
    }
    /// <summary>
    /// Draws the whole window inside one GUI group, so every child rect is relative to wRect.
    /// </summary>
    void DoWindow(Rect wRect)
    {
        GUI.BeginGroup(wRect);

        GUI.Label(new Rect(379, 0, 658, 652), "", GUI.skin.GetStyle("right_back"));
        GUI.Label(new Rect(0, 0, 380, 652), "", GUI.skin.GetStyle("left_back"));

        GUI.Label(new Rect(10, 10, 300, 30), TextManager.GetStr("TRANSPORTATION"), GUI.skin.GetStyle("bigfont16"));
        if (iSelectTrans >= 0 && iSelectTrans < TransportList.Count)
        {
            TransportEl TargetInfo = (TransportEl)TransportList[iSelectTrans];

            GUI.Label(new Rect(10, 25, 300, 20), TargetInfo.name + " - " + TargetInfo.region, GUI.skin.GetStyle("bigfont14"));

        }

        Rect w = wRect; w.x = 0; w.y = 0;

        // Closing by button also goes through Exit, like the exit key and a teleport success.
        if (GUI.Button(close_butRect, "", GUI.skin.GetStyle("Closebutton")))
        {
            SoundUtil.ButtonSound();
            Exit();
        }

        // Easing and map drawing run only on Repaint. OnGUI also runs for layout and input events,
        // and easing on those would move the view faster while drawing nothing.
        if (Event.current.type == EventType.Repaint)
        {
            // Each repaint moves the view 20% of the way to the target, so the gap shrinks as
            // 0.8^n, to about 11% after 10 repaints.
            WorldMapRect.x = (TargetWorldMapRect.x * 0.2f + WorldMapRect.x * 0.8f);
            WorldMapRect.y = (TargetWorldMapRect.y * 0.2f + WorldMapRect.y * 0.8f);
            WorldMapRect.width = (TargetWorldMapRect.width * 0.2f + WorldMapRect.width * 0.8f);
            WorldMapRect.height = (TargetWorldMapRect.height * 0.2f + WorldMapRect.height * 0.8f);

            Graphics.DrawTexture(map_picRect, WorldMap, WorldMapRect, 0, 0, 0, 0, Color.gray);

            // On the present-day maps, a destination gets an icon only if it is on the same side
            // of the dark zone border as the shown map; the future map shows all of them.
            foreach (TransportEl TInfo in TransportList)
            {
				if(!bFuture)
				{
	                if(bDarkZone)
					{
						if(!DarkZoneRect.Contains(TInfo.vPos))
						{
							continue;
						}
					}
					else
					{
						if(DarkZoneRect.Contains(TInfo.vPos))
						{
							continue;
						}
					}
				}
					
                RenderMyIcon(TInfo.vPos / 8192, TInfo.MapIcon, false);
            }
			
			
            // Draws the start marker, then the selected destination on top of it. The warp modes
            // show the selected icon only on the side of the dark zone border that is shown.
            if (iTransType == (int)TransportationManager.TransportType.UPRISERS)
            {
                RenderMyIcon(vStartLocation / 8192, BloomIcon, true);
                if (iSelectTrans >= 0 && iSelectTrans < TransportList.Count)
                {
                    TransportEl TargetInfo = (TransportEl)TransportList[iSelectTrans];
                    RenderMyIcon(TargetInfo.vPos / 8192, BloomSelectIcon, false);

                }
            }
            else
            {
                RenderMyIcon(vStartLocation / 8192, RegWarpIcon, true);
                if (iSelectTrans >= 0 && iSelectTrans < TransportList.Count)
                {

                    TransportEl TargetInfo = (TransportEl)TransportList[iSelectTrans];

					if(!bFuture)
					{

                        if(bDarkZone)
						{
							if(DarkZoneRect.Contains(TargetInfo.vPos))
							{
								RenderMyIcon(TargetInfo.vPos / 8192, SelWarpIcon, false);
							}
						}
						else
						{
							if(!DarkZoneRect.Contains(TargetInfo.vPos))
							{
								RenderMyIcon(TargetInfo.vPos / 8192, SelWarpIcon, false);
							}
						}
							
					}


                }
            }
				
	
            // The line map overlays the whole map frame after the icons, so the icons sit under
            // it.
            Graphics.DrawTexture(map_picRect, LineMap);

            Rect nextMapEffect = map_picRect;
            nextMapEffect.width = map_picRect.width;
            nextMapEffect.height = LineEffect[0].height;

            // The first band moves down at 0.15 map heights a second. It restarts once it has
            // fully left the bottom, that is, past 1 plus the band-to-map height ratio.
            fDeltaTime += Time.deltaTime * 0.15f;

            if (fDeltaTime > 1 + nextMapEffect.height / map_picRect.height)//화면 다지나가면
            {
                fDeltaTime = 0;
            }
			
            float pos = (fDeltaTime) * map_picRect.height - nextMapEffect.height;
            Rect uvRect = new Rect(0, 0, 1, 1);

            // Trims the band where it sticks out at the top. For example with map height 630, band
            // 63 and fDeltaTime 0.05, pos is 31.5 - 63 = -31.5. The top half is cut, the uv y and
            // height become 0.5, and a 31.5-pixel band is drawn at the top.
            if (pos < 0)
            {
                uvRect.y -= pos / nextMapEffect.height;
                uvRect.height += pos / nextMapEffect.height;
                nextMapEffect.height += pos;
                pos = 0;
            }
            // At the bottom the band is cut to what still fits. For example pos 598.5 leaves h
            // 31.5 and a uv height of 0.5.
            if (pos > map_picRect.height - nextMapEffect.height)
            {
                float h = map_picRect.height - pos;
                uvRect.height = h / nextMapEffect.height;
                nextMapEffect.height = h;
            }
            nextMapEffect.y += pos;

            Graphics.DrawTexture(nextMapEffect, LineEffect[0], uvRect, 0, 0, 0, 0);

            nextMapEffect = map_picRect;
            nextMapEffect.width = map_picRect.width;
            nextMapEffect.height = LineEffect[1].height;

            // The second band moves at half a map height a second and restarts every two seconds.
            // At the bottom edge it stops instead of being trimmed.
            fDeltaTime2 += Time.deltaTime * 0.5f;

            if (fDeltaTime2 > 1f)
            {
                fDeltaTime2 = 0;
            }

            pos = Mathf.Min(map_picRect.height - nextMapEffect.height, fDeltaTime2 * map_picRect.height);
            nextMapEffect.y += pos;

            Graphics.DrawTexture(nextMapEffect, LineEffect[1]);
					
        }


        DoLeft(SelectRect);

        GUI.EndGroup();
    }


    /// <summary>
    /// Draws a 36-pixel icon at a position in map space. Positions outside the shown view, and
    /// icons that would stick out of the map frame, are skipped. The y axis is flipped because
    /// texture coordinates grow upward while GUI y grows downward.
    /// </summary>
    void RenderMyIcon(Vector2 vPos, Texture Icon, bool bStart)
    {
        if (!WorldMapRect.Contains(vPos))
            return;

        Rect iconRect = new Rect(map_picRect.x, map_picRect.y, 36, 36);

        vPos.x -= WorldMapRect.x;
        vPos.y -= WorldMapRect.y;

        // For example, with view x 0.2 and width 0.576 and vPos.x 0.488, (0.288/0.576)*590 = 295,
        // so the icon's left edge is at 390 + 295 - 18 = 667.
        iconRect.x += (vPos.x / WorldMapRect.width * map_picRect.width) - iconRect.width / 2;
        iconRect.y += map_picRect.height - (vPos.y / WorldMapRect.height * map_picRect.height) - iconRect.height / 2;

        if (iconRect.xMax > map_picRect.xMax || iconRect.yMax > map_picRect.yMax ||
            iconRect.xMin < map_picRect.xMin || iconRect.yMin < map_picRect.yMin)
            return;

        Graphics.DrawTexture(iconRect, Icon);

        // The start marker is drawn 26 pixels to the right, and only if it still fits inside the
        // map frame.
        if (bStart)
        {
            iconRect.x += 26;
            if (iconRect.xMax <= map_picRect.xMax)
            {
                Graphics.DrawTexture(iconRect, StartIcon);
            }
        }
    }
	
    /// <summary>
    /// bSend is true from the moment Update sends the request until a failure reply clears it.
    /// </summary>
    void Send(bool send)
    {
        bSend = send;
    }
}
