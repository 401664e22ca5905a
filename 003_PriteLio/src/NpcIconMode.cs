/*
 * Runs the interaction mode opened when the local player clicks an NPC or another player.
 * ReceiveEvent dispatches by FuncType index to InitMode, ReceivePacket or NpcWarpOK; InitMode
 * reads the target's Status, fills ButtonArray from NPC type, missions, stall and buddy state, and
 * for NPCs starts SetCameraAngle behind tweened letterbox bars. OnGUI draws DoNpcWindow,
 * DoPcWindow or DoReportWindow from that shared state, and each button calls a Start method that
 * opens a window through CnEvent or sends a packet. Warps pass WarpOK's checks, a 1.5-second
 * countdown in Update and a reply in ReceivePacket; EndMode latches canTalkNpc so one _endMode
 * runs at a time.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using Helpers;
using Models;
using PriteLio.PlayerInspectGui;


/// <summary>
/// One component is expected per scene: Awake stores it in the static instance returned by
/// Instance(). Most fields below are per-interaction state that InitMode resets for each new
/// target, while the GUI methods only read that state and the Start methods act on pTarget.
/// </summary>
public class NpcIconMode : MonoBehaviour
{
    /// <summary>
    /// Fetched from the main camera on each InitMode and then used by SetCameraAngle, _enterModeEnd
    /// and _endMode to move the camera, hide the player and lock or release camera movement. It
    /// stays null until the first InitMode.
    /// </summary>
    private cnPlayerCamera cnPlayerCamera;

    /// <summary>
    /// Guards LoadExtra so the texture array grows by three slots only once, although LoadExtra
    /// runs from both Start and every InitMode.
    /// </summary>
    private bool isExtraLoaded = false;
    /// <summary>
    /// True from the moment SetCameraAngle starts framing the NPC until _enterModeEnd, _endMode,
    /// resetTalkingNpc or EndModeForEventScene clears it; a second SetCameraAngle call while it is
    /// true only reveals the dialog.
    /// </summary>
    private bool isCameraAngleSet = false;
    /// <summary>
    /// Set in InitMode for race NPCs; _enterModeEnd uses it to move the camera back three times
    /// faster.
    /// </summary>
    private bool isRaceNpc;

    /// <summary>
    /// Set by Awake; if several components awake, the last one wins.
    /// </summary>
    static NpcIconMode instance;
    /// <summary>
    /// Makes "Close_Screen" play once per close; _endMode sets it after playing and clears it again
    /// at its end, and InitMode clears it too.
    /// </summary>
    private bool closeSndPlayed = false;
    public NpcIconMode()
    {
        
    }

    /// <summary>
    /// Awake renames the owning GameObject to this value.
    /// </summary>
    public static string OwnName = "NpcIconMode";

    /// <summary>
    /// Signature shared by every handler stored in arrayCallFunc, so ReceiveEvent can forward the
    /// event unchanged.
    /// </summary>
    public delegate void ManagerFunc(CnEvent myEvent);

    /// <summary>
    /// Handler table indexed by FuncType; Max sizes it to three entries, which Awake fills in enum
    /// order.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];

    /// <summary>
    /// Gates the dialog part of DoNpcWindow. InitMode sets it false and SetCameraAngle sets it true
    /// halfway through the camera move, so buttons appear only once the NPC is mostly framed.
    /// </summary>
    private bool showNpcDlg = true;
    private Vector3 beforeTalkPos = Vector3.zero;
    private Quaternion beforeTalkRot = Quaternion.identity;

    /// <summary>
    /// Speed passed to CameraHelper for the framing move and for the move back after a service
    /// button; CameraHelper.GetMoveWaitTime turns it into the coroutine wait times.
    /// </summary>
    private float MoveCamSpeed = 1.2f;
    /// <summary>
    /// Speed used only by _endMode for the move back when the whole mode closes.
    /// </summary>
    private float MoveBackCamSpeed = 1.65f;

    /// <summary>
    /// Latch between the open and close paths: EndMode sets it false before starting _endMode, and
    /// _endMode sets it true as its last step. While false, InitMode returns at once and further
    /// EndMode calls do nothing, so a new interaction cannot start during the close coroutine.
    /// </summary>
    public bool canTalkNpc = true;

    /// <summary>
    /// Letterbox bars drawn by DoNpcWindow; ShowBlackLines tweens their y values. The bottom bar's
    /// y is used as an offset from the screen height, not as an absolute position.
    /// </summary>
    public Rect TopBlackLineRect = new Rect(0, 0, Screen.width, 110);
    public Rect BottomBlackLineRect = new Rect(0, Screen.height - 110, Screen.width, 110);

    public GUISkin pMenuSkin;

    /// <summary>
    /// Cursor lock state captured at the end of InitMode; _endMode restores it when an NPC mode
    /// closes.
    /// </summary>
    private bool bCursor;
    /// <summary>
    /// Each value is both an index into pButtonTex and the action key in the OnGUI switches. Max is
    /// 24, and the code also uses Max (inspect player), Max + 1 (PvP request) and Max + 2 (break
    /// items) as indices, which is why LoadExtra grows the array by three.
    /// </summary>
    public enum ButtonType
    {
        Npc_Vendor,
        Npc_Bank,
        Npc_Mission,
        Npc_Warp,
        Npc_Club,
        Npc_Auction,
        Npc_Ep,
        Npc_Guide,
        Npc_Rank,
        Npc_NanoTune,
        Npc_Monkey,
        Npc_Scamp,
        User_Trade,
        User_Group,
        User_Buddy,
        User_Club,
        User_BuddyOut,
        Npc_Exit,
        Npc_TimeMachine,
        User_Store,
        Npc_Combi,
        Npc_CombiRule,
        Npc_Enchant,
        Npc_Rule,
        Max
    }

    /// <summary>
    /// Order must match the handler assignments in Awake, since ReceiveEvent indexes arrayCallFunc
    /// directly with the event's function number.
    /// </summary>
    public enum FuncType
    {
        InitMode,
        ReceivePacket,
        NpcWarpOK,
        Max
    }

    /// <summary>
    /// Texture stretched over both letterbox bars in DoNpcWindow.
    /// </summary>
    public Texture BlackTextue;

    /// <summary>
    /// Starts with Max (24) entries from the inspector; LoadExtra enlarges it to 27 so indices 24
    /// to 26 exist.
    /// </summary>
    public Texture[] pButtonTex = new Texture[(int)ButtonType.Max];

    /// <summary>
    /// Once-type missions pick their icon by m_iCSTReqGuide, which must stay within 0 to 5; every
    /// other mission type uses entry 0.
    /// </summary>
    public Texture[] pMissionIcon = new Texture[6];
    /// <summary>
    /// The clicked transform. Update calls EndMode whenever it is null, so clearing it ends the
    /// mode on the next frame.
    /// </summary>
    public Transform pTarget = null;
    /// <summary>
    /// Rules table row chosen in InitMode from the NPC's service number; zero means no rule button,
    /// and StartRule sends it to the rules window.
    /// </summary>
    private int iRuleIndex = 0;
    /// <summary>
    /// Status.iID of the current target, used as the NPC or player ID in warp, transport, recall
    /// and bank requests.
    /// </summary>
    private int iID;
    /// <summary>
    /// NPC type saved by InitMode so the button handlers in DoNpcWindow can choose between related
    /// actions.
    /// </summary>
    private int iNpctype;
    /// <summary>
    /// bVendor and bQuest come from CheckVendor and CheckQuest; bQuest also switches DoNpcWindow to
    /// the mission layout. bUserStore and bStallMenu choose the window size in DoPcWindow.
    /// </summary>
    bool bVendor = false;
    bool bQuest = false;
    bool bUserStore = false;
    bool bStallMenu = false;

    /// <summary>
    /// Pairs a pButtonTex index with a button label; the index also chooses the action when the
    /// button is clicked.
    /// </summary>
    private class IconString
    {
        public int IconIndex;
        public string IconName;

        public IconString(int index, string name)
        {
            IconIndex = index;
            IconName = name;
        }
    }

    /// <summary>
    /// Entries in insertion order, which is the order the buttons are drawn from top to bottom;
    /// InitMode and NpcWarpOK clear it.
    /// </summary>
    private ArrayList ButtonArray = new ArrayList();
    /// <summary>
    /// MissionText entries rebuilt by CheckQuest: missions this NPC can grant and missions ready to
    /// be handed in to it.
    /// </summary>
    private ArrayList StartTaskList = new ArrayList();
    private ArrayList CompleteTaskList = new ArrayList();

    /// <summary>
    /// Warp sequence state: WarpOK arms fWarpWaitTime at 1.5 seconds, Update counts it down and
    /// sets bSendFlag once the packet is sent, and both values disable the GUI and block Escape
    /// meanwhile. bWarpFlag marks an accepted warp so _endMode skips the NPC's closing voice line.
    /// </summary>
    bool bSendFlag = false;
    float fWarpWaitTime = 0.0f;
    bool bWarpFlag = false;

    /// <summary>
    /// Filled in WarpOK and sent later from Update when the countdown ends; Awake replaces the
    /// field initializer's instance with a new one.
    /// </summary>
    sP_CL2FE_REQ_PC_WARP_USE_NPC warp = new sP_CL2FE_REQ_PC_WARP_USE_NPC();

    /// <summary>
    /// True between a CompleteTask request from the mission list and the matching reply in
    /// ReceivePacket; OnGUI disables all controls while it is set.
    /// </summary>
    bool bSendPacket = false;

    public Rect WinRect = new Rect(0, 0, 1020, 638);

    /// <summary>
    /// Target name from PrintName, shown in the window title and passed to the rank window.
    /// </summary>
    public string strName = "";
    /// <summary>
    /// Deferred close request consumed by Update: when true, Update clears it and calls EndMode.
    /// </summary>
    bool bEndMode = false;
    /// <summary>
    /// Chooses DoNpcWindow over the player windows in OnGUI and turns on the camera return in
    /// _endMode.
    /// </summary>
    bool bNpcMode = false;

    /// <summary>
    /// Banner drawn at the top of the NPC screen while non-empty; InitMode clears it and a
    /// transport registration reply fills it.
    /// </summary>
    private string TopString;
    public int saveIDforIgnoreNew;
    /// <summary>
    /// szReportPCName switches OnGUI into the report window while non-null; _endMode and
    /// EndModeForEventScene reset both report fields to null.
    /// </summary>
    private string szReportNameField;
    private string szReportPCName;
    /// <summary>
    /// Found lazily in OnGUI the first time the report window is needed; its input GUI styles style
    /// that window.
    /// </summary>
    private PriteLioChat pGuiChat;

    /// <summary>
    /// Runs before Start and before any event can arrive, so the singleton and handler table are
    /// ready for the first InitMode.
    /// </summary>
    private void Awake()
    {
        instance = this;
        warp = new sP_CL2FE_REQ_PC_WARP_USE_NPC();

                this.transform.name = OwnName;

        // Assignment order mirrors FuncType: index 0 InitMode, 1 ReceivePacket, 2 NpcWarpOK.
        arrayCallFunc[(int)FuncType.InitMode] = this.InitMode;
        arrayCallFunc[(int)FuncType.ReceivePacket] = this.ReceivePacket;
        arrayCallFunc[(int)FuncType.NpcWarpOK] = this.NpcWarpOK;
       // Tweens both letterbox bars to their hidden positions, which also replaces the bottom
       // bar's absolute starting y with the offset form that DoNpcWindow expects.
       ShowBlackLines(false);
    }

    /// <summary>
    /// Returns the component stored by Awake, or null before any Awake has run.
    /// </summary>
    public static NpcIconMode Instance()
    {
        return instance;
    }

    /// <summary>
    /// Copies every existing texture into an array longer by additionalCount; the new tail slots
    /// stay null until assigned. Example: 24 entries plus 3 gives 27, with indices 24 to 26 empty.
    /// </summary>
    void RepopulateButtonTexArr(int additionalCount)
    {
        Texture[] pButtonTexNew = new Texture[pButtonTex.Length + additionalCount];

        for (int i = 0; i < pButtonTex.Length; ++i)
        {
            pButtonTexNew[i] = pButtonTex[i];
        }

        pButtonTex = pButtonTexNew;
    }
    // Textures that are potentially downloaded
    private void LoadExtra()
    {
        // Idempotent: Start and every InitMode call this, but only the first call resizes and
        // loads.
        if (this.isExtraLoaded)
        {
            return;
        }
            try{
                // After this the array has 27 slots, so the assignments to indices 24, 25 and 26
                // below are in range.
                RepopulateButtonTexArr(3);

                // Index 24 equals ButtonType.Max, the index used by the inspect-player buttons.
                pButtonTex[24] = AssetLoader.LoadCustom("FFRGui/Common/usericon_inspect.png", typeof(Texture2D), true, true) as Texture2D;
                // Index 25 equals ButtonType.Max + 1, the PvP request button.
                pButtonTex[25] = AssetLoader.LoadCustom("FFRGui/Common/usericon_pvp.png", typeof(Texture2D), true, true) as Texture2D;

                // Index 22 is ButtonType.Npc_Enchant, so this replaces the inspector texture for
                // that button.
                pButtonTex[22] = AssetLoader.LoadCustom("FFRGui/Common/usericon_enchant.png", typeof(Texture2D), true, true) as Texture2D;
                // Index 26 equals ButtonType.Max + 2, the break-items button added for weapon
                // smith NPCs.
                pButtonTex[26] = AssetLoader.LoadCustom("FFRGui/Common/usericon_break.png", typeof(Texture2D), true, true) as Texture2D;
            }catch (Exception e){
                Logger.LogError("NpcIconMode loadextra ERR: " + e);
           }finally{
                // Set even after an exception, so a failed load is not retried and any slot that
                // did not load stays null.
                this.isExtraLoaded = true;
            }
    }


    /// <summary>
    /// Preloads the extra textures before any interaction starts.
    /// </summary>
    void Start()
    {
        LoadExtra();
    }

    void Update()
    {
        // In NPC mode the cursor is locked while neither the camera framing nor the dialog is on:
        // before the framing starts and while the camera moves back. It is free from the framing
        // on, while the dialog needs the mouse.
        Screen.lockCursor = this.bNpcMode && !this.showNpcDlg && !this.isCameraAngleSet;
        
        // Warp countdown armed by WarpOK. It runs only while no warp packet has been sent; when it
        // reaches zero the packet is sent exactly once, because bSendFlag turns true here. At 60
        // frames per second, 1.5 seconds is about 90 frames.
        if (fWarpWaitTime > 0.0f && !bSendFlag)
        {
            fWarpWaitTime -= Time.deltaTime;
            if (fWarpWaitTime <= 0.0f)
            {
                ((cnAvatarThirdPersonMove)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(cnAvatarThirdPersonMove))).bEnableSendPacket = false;

                GameFrame.DongReady();
                bSendFlag = true;
                fWarpWaitTime = 0.0f;

                // Asks the GUI manager for a screen fade of type WIn before the request is sent.
                CnEvent ewin = new CnEvent((int)ManagerType.ManagerGui, (int)GuiElementType.GUIScreenFade);
                ewin[0] = eFadeType.WIn;
                CnEvent.SendEvent(ewin);

                // Sends the struct filled by WarpOK; the size passed is the marshalled size of the
                // struct type.
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_WARP_USE_NPC)), (int)PacketType.PKTID_C2S.CL2FE_REQ_PC_WARP_USE_NPC, warp);
            }
        }

        // Escape is honoured only when no warp is pending or sent and no system popup is up; a
        // null target ends the mode regardless of input.
        if ((ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape) && bSendFlag == false && fWarpWaitTime <= 0.0f && !cnSystemMessageManager.IsSysPopUp()) || pTarget == null)
        {
            // Repeats the Escape test to tell the keypress case apart from the lost-target case.
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape) && bSendFlag == false && fWarpWaitTime <= 0.0f && !cnSystemMessageManager.IsSysPopUp())
            {
                // Gives the window manager the first chance to use Escape; the mode ends only when
                // the event comes back with iReturn set to 1.
                CnEvent cn = new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.NotificationClose);
                CnEvent.SendEvent(cn);

                if (cn.iReturn == 1)
                    EndMode();
            }
            else
                EndMode();
        }

        // Handles a close requested through bEndMode.
        if (bEndMode)
        {
            bEndMode = false;
            EndMode();
        }

        
    }

    /// <summary>
    /// Runs after every Update of the frame, so the target's name plate always shows no combat icon
    /// (-1) and no skill icon while a target is set.
    /// </summary>
    void LateUpdate()
    {
        if (pTarget)
        {
            PrintName pn = pTarget.GetComponent(typeof(PrintName)) as PrintName;
            if (pn)
            {
                pn.SetCombatIcon(-1);
                pn.SetSkillIcon(false);
            }
        }
    }

    /// <summary>
    /// Linear scan of the vendor table; returns true as soon as any item row carries this NPC's
    /// number, and false when none does or the table is empty.
    /// </summary>
    private bool CheckVendor(NpcMoveController npc)
    {
        CnEvent ce = new CnEvent((int)ManagerType.Table, (int)TableDataManagerElement.ElementType.GetTable);
        ce[0] = (int)TableContainer.TableDataType.VendorData;
        CnEvent.SendEvent(ce);

        VendorTableScript vts = (VendorTableScript)ce[0];

        for (int i = 0; i < vts.m_pItemData.Length; ++i)
        {
            if (vts.m_pItemData[i].m_iNpcNumber == npc.pTable.m_iNpcNumber) return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the player's current missions by type and compares with fixed limits: once 1, monthly
    /// 1, weekly 4. Example: three weekly missions give true for a weekly request, four give false.
    /// Types outside the Once to Weekly enum range return false before any counting.
    /// </summary>
    bool CheckMissionSlot(int iMissionType)
    {

        if (iMissionType < (int)eMissionType.eMissionType_Once || iMissionType > (int)eMissionType.eMissionType_Weekly)
            return false;

        CnEvent cnMission = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.GetMissionArray);
        CnEvent.SendEvent(cnMission);

        ArrayList alMission = (ArrayList)cnMission[0];

        int iOnceMissionAmount = 0;
        int iMonthlyMissionAmount = 0;
        int iWeeklyMissionAmount = 0;

        foreach (cnMissionNode node in alMission)
        {
            // Skips empty slots and nodes without mission data so they are not counted.
            if (node == null) continue;
            if (node.GetMe() == null) continue;

            switch (node.GetMe().m_iHMissionType)
            {
                case (int)eMissionType.eMissionType_Once:
                    iOnceMissionAmount++;
                    break;
                case (int)eMissionType.eMissionType_Monthly:
                    iMonthlyMissionAmount++;
                    break;
                case (int)eMissionType.eMissionType_Weekly:
                    iWeeklyMissionAmount++;
                    break;
                default:
                    break;
            }
        }

        switch (iMissionType)
        {
            case (int)eMissionType.eMissionType_Once:
                if (1 <= iOnceMissionAmount) return false;
                break;

            case (int)eMissionType.eMissionType_Monthly:
                if (1 <= iMonthlyMissionAmount) return false;
                break;

            case (int)eMissionType.eMissionType_Weekly:
                if (4 <= iWeeklyMissionAmount) return false;
                break;

            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Looks up the mission node for a task, skips it if its mission ID is already in
    /// StartTaskList, and otherwise adds a MissionText with this NPC as giver, an icon and the
    /// localized mission name. Returns false only for a duplicate, which lets CheckQuest tell
    /// whether anything was added.
    /// </summary>
    bool AddStartMissionString(int iTaskID)
    {
        CnEvent cnMission = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.SearchPlayMission);
        cnMission[0] = iTaskID;
        CnEvent.SendEvent(cnMission);

        cnMissionNode node = (cnMissionNode)cnMission[0];

        int iID = node.GetMissionID();

        // i caches the list count before the loop; nothing is added inside the loop, so the bound
        // stays valid.
        for (int j = 0, i = StartTaskList.Count; j < i; j++)
        {
            if (((MissionText)StartTaskList[j]).Mission.m_iHMissionID == iID)
            {
                return false;
            }
        }

        MissionText ms = new MissionText();
        ms.pGiver = pTarget;
        ms.Mission = node.GetMe();

        // Icon rule: once-type missions use the entry picked by m_iCSTReqGuide, all other types
        // the first icon.
        if (ms.Mission.m_iHMissionType == (int)eMissionType.eMissionType_Once)
            ms.MissionIcon = pMissionIcon[ms.Mission.m_iCSTReqGuide];
        else
            ms.MissionIcon = pMissionIcon[0];

        // Name lookup event: slot 0 gives the string kind, slot 1 the table type, slot 2 the
        // mission's name ID; the reply replaces slot 0 with a NameStringElement.
        CnEvent cn = new CnEvent((int)ManagerType.TableData, (int)TableDataManagerElement.ElementType.GetStringNameFromTable);
        cn[0] = (int)cnClientMission.eString_firstName;
        cn[1] = (int)ENPCDataTableType.eString;
        cn[2] = node.GetMe().m_iHMissionName;
        CnEvent.SendEvent(cn);

        NameStringElement nameElem = (NameStringElement)cn[0];

        ms.MissionString = nameElem.m_pstrNameString;
        StartTaskList.Add(ms);

        return true;
    }

    /// <summary>
    /// Same lookup and duplicate rule as AddStartMissionString, but fills CompleteTaskList and
    /// records this NPC as the mission's terminator rather than its giver.
    /// </summary>
    bool AddCompleteMissionString(int iTaskID)
    {
        CnEvent cnMission = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.SearchPlayMission);
        cnMission[0] = iTaskID;
        CnEvent.SendEvent(cnMission);

        cnMissionNode node = (cnMissionNode)cnMission[0];

        int iID = node.GetMissionID();
        for (int j = 0, i = CompleteTaskList.Count; j < i; j++)
        {
            if (((MissionText)CompleteTaskList[j]).Mission.m_iHMissionID == iID)
            {
                return false;
            }
        }

        MissionText ms = new MissionText();
        ms.pTerminator = pTarget;
        ms.Mission = node.GetMe();
        if (ms.Mission.m_iHMissionType == (int)eMissionType.eMissionType_Once)
            ms.MissionIcon = pMissionIcon[ms.Mission.m_iCSTReqGuide];
        else
            ms.MissionIcon = pMissionIcon[0];

        CnEvent cn = new CnEvent((int)ManagerType.TableData, (int)TableDataManagerElement.ElementType.GetStringNameFromTable);
        cn[0] = (int)cnClientMission.eString_firstName;
        cn[1] = (int)ENPCDataTableType.eString;
        cn[2] = node.GetMe().m_iHMissionName;
        CnEvent.SendEvent(cn);

        NameStringElement nameElem = (NameStringElement)cn[0];

        ms.MissionString = nameElem.m_pstrNameString;
        CompleteTaskList.Add(ms);

        return true;
    }

    /// <summary>
    /// Rebuilds both mission lists for an NPC. Grant tasks whose progress is None become available
    /// missions; terminate tasks whose task progress is ConditionCompleted become hand-ins. Returns
    /// true when at least one entry was added, which turns on the mission layout in DoNpcWindow.
    /// </summary>
    bool CheckQuest(NpcMoveController npc)
    {
        // Cleared first so a reopened NPC or a completed task does not leave stale rows behind.
        StartTaskList.Clear();
        CompleteTaskList.Clear();

        CnEvent cnMission = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.GetNPCAndMissionRelation);
        cnMission[0] = npc.pTable.m_iNpcNumber;
        CnEvent.SendEvent(cnMission);

        cnNPCAndMissionRelationNode mission = (cnNPCAndMissionRelationNode)cnMission[0];

        bool bFlag = false;
        foreach (MissionElement iTaskID in mission.m_GrantTaskList)
        {                
                CnEvent cn = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.GetMissionProgress);
                cn[0] = iTaskID.m_iHTaskID;
                CnEvent.SendEvent(cn);

                // Only tasks the player has not started are offered.
                if ((int)cn[0] == (int)eMissionProgress.eMissionProgress_None)
                    if (AddStartMissionString(iTaskID.m_iHTaskID))
                        bFlag = true;
        }
        foreach (MissionElement iTaskID in mission.m_TerminateTaskList)
        {
            CnEvent cn = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.GetTaskProgress);
            cn[0] = iTaskID.m_iHTaskID;
            CnEvent.SendEvent(cn);

            // Only tasks whose conditions are complete are offered for hand-in.
            if ((int)cn[0] == (int)eMissionProgress.eMissionProgress_ConditionCompleted)
                if (AddCompleteMissionString(iTaskID.m_iHTaskID))
                    bFlag = true;
        }

        return bFlag;
    }

    /// <summary>
    /// Shows the NPC's comment as a barker chat bubble and plays its greeting voice. Returns early
    /// without sound if there is no target, no NPC controller or no string table. Voice choice: a
    /// race-end NPC plays RaceEnd while the player is racing and NpcClick otherwise; other NPCs
    /// play NpcClick1 when they offer missions and NpcClick when not.
    /// </summary>
    void NpcGreetingBubble(bool bQuest)
    {
        if (this.pTarget == null)
        {
            return;
        }
        NpcMoveController pNpcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
        if (pNpcMoveController == null || pNpcMoveController.pStringTable == null)
        {
            return;
        }
        // NPC 쪽 말 나올 때
        PrintName pName = (PrintName)this.pTarget.GetComponent(typeof(PrintName));
        if (pName)
        {
            pName.SetChatBubble(pNpcMoveController.pStringTable.m_strComment, eChatbubbleType.Barker);
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            return;
        }

        cnOwnAvatarStatus cnAvatar = (cnOwnAvatarStatus)player.GetComponent(typeof(cnOwnAvatarStatus));
        if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_RACE_END)
        {
            if (cnAvatar.bRingRace)
            {
                AvatarUtil.CallVoicePlay(this.pTarget, pNpcMoveController.pStringTable.m_strComment2, eVoice.RaceEnd);
            }
            else
            {
                AvatarUtil.CallVoicePlay(this.pTarget, pNpcMoveController.pStringTable.m_strComment2, eVoice.NpcClick);
            }
        }
        else
        {
            if (bQuest)
            {
                AvatarUtil.CallVoicePlay(this.pTarget, pNpcMoveController.pStringTable.m_strComment2, eVoice.NpcClick1);
            }
            else
            {
                AvatarUtil.CallVoicePlay(this.pTarget, pNpcMoveController.pStringTable.m_strComment2, eVoice.NpcClick);
            }
        }
    }

    /// <summary>
    /// Plays the voice type given in slot 0 of the event for the current target, using the target's
    /// second comment string.
    /// </summary>
    void NpcVoiceOut(CnEvent myEvent)
    {
        eVoice voice = (eVoice)myEvent[0];

        NpcMoveController pNpcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
        AvatarUtil.CallVoicePlay(this.pTarget, pNpcMoveController.pStringTable.m_strComment2, voice);
    }

    /// <summary>
    /// Tells the hub that an NPC interaction is active with this target: slot 0 is the active flag,
    /// slot 1 the transform.
    /// </summary>
    void NpcInteraction()
    {
        CnEvent cnNpc = new CnEvent((int)ManagerType.Hub, (int)NpcManagerElement.NpcInteraction);
        cnNpc[0] = true; // Active
        cnNpc[1] = pTarget; // Transform pTarget
        CnEvent.SendEvent(cnNpc);
    }

    /// <summary>
    /// Asks the NPC manager for the target's transport warp ID and, when it is positive, registers
    /// that location with the server. The server's success reply sets TopString in ReceivePacket; a
    /// zero or negative ID sends nothing.
    /// </summary>
    void CheckTransport(int itype)
    {
        CnEvent cnNpc = new CnEvent((int)ManagerType.ManagerNpc, (int)NpcManagerElement.GetNpcTranportWarpID);
        cnNpc[0] = this.pTarget;
        CnEvent.SendEvent(cnNpc);
        int iWarpID = (int)cnNpc[0];
        if (iWarpID > 0)
        {
            sP_CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION transportLoc = new sP_CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION();
            transportLoc.iLocationID = iWarpID;
            transportLoc.iNPC_ID = this.iID;
            // TRANSPORT_WARP NPCs register as warp locations; every other type passed here
            // registers as the other transport kind.
            if (itype == (int)eNPCTYPE.eNT_TRANSPORT_WARP)
            {
                transportLoc.eTT = (int)eTransportType.eTT_WARP;
            }
            else
            {
                transportLoc.eTT = (int)eTransportType.eTT_ASPIO;
            }
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION)), (int)PacketType.PKTID_C2S.CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION, transportLoc);
        }
    }

    /// <summary>
    /// NPCs whose mesh ID is in the list snap to face the player at once; all others turn smoothly
    /// through a coroutine.
    /// </summary>
    void RotateNpc(NpcMoveController npcMoveController)
    {
        List<int> blacklist = new List<int>();

        blacklist.Add(268);
        blacklist.Add(476);
        if (blacklist.Contains(npcMoveController.pTable.m_iMesh))
            npcMoveController.SetForceAngle(UserContainer.GetPlayer());
        else
            StartCoroutine(npcMoveController.SetForceAngleSmooth(UserContainer.GetPlayer()));
    }

    /// <summary>
    /// Frames the NPC: blocks player camera control, marks the NPC as talking, turns it toward the
    /// player, waits for the camera to turn toward the target, starts the smooth camera move and
    /// hides the player's avatar. The dialog appears halfway through the move rather than at its
    /// end.
    /// </summary>
    IEnumerator SetCameraAngle()
    {
        if (this.pTarget == null)
        {
            yield break;
        }
        // Already framed, so only the dialog is revealed and no second camera move starts.
        if (this.isCameraAngleSet)
        {
            this.showNpcDlg = true;
            yield break;
        }
        this.isCameraAngleSet = true;
        this.cnPlayerCamera.preventMove = true;
        NpcMoveController npcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));


        // Defaults of 2 units apply when the target has no NPC controller; otherwise distance is
        // three times the NPC radius, e.g. radius 0.8 gives 2.4.
        float fDist = 2.0f;
        float fHeight = 2.0f;
        if (npcMoveController != null)
        {
            fDist = npcMoveController.fRadius * 3.0f;
            fHeight = npcMoveController.fHeight;
        }

        npcMoveController.isTalking = true;
        RotateNpc(npcMoveController);
        // Lets the camera finish turning toward the target before it starts to move.
        yield return new WaitForSeconds(CameraHelper.GetTargetRotationWaitTime(cnPlayerCamera.transform, this.pTarget, 0.25f));
        // Started as its own coroutine so the move runs while this one goes on to hide the player
        // and time the dialog.
        StartCoroutine(CameraHelper.SmoothMoveCamera(cnPlayerCamera.transform, pTarget, fDist, fHeight, MoveCamSpeed, EaseType.EaseInOut));

        this.cnPlayerCamera.HidePlayer(true);

        // Half of the full move time, so the dialog shows while the camera is still easing in.
        yield return new WaitForSeconds(CameraHelper.GetMoveWaitTime(MoveCamSpeed) * 0.5f);

        this.showNpcDlg = true;
        new CnEvent();
        yield return null;
    }

    /// <summary>
    /// Entry point for a click on a target, reached through ReceiveEvent. Slot 0 of the event holds
    /// the target transform and slot 1 whether to play the greeting. It resets all per-target
    /// state, then follows Status.iType: type 3 takes the NPC branch that builds service buttons
    /// and frames the camera, any other type takes the player branch.
    /// </summary>
    void InitMode(CnEvent myEvent)
    {

        // Refused while _endMode is still running, because EndMode cleared this flag and only
        // _endMode sets it again.
        if (!canTalkNpc)
            return;

        LoadExtra();

        // Only logs; the next line still reads the main camera.
        if (Cached.MainCamera == null)
            Logger.LogError("NpcIconmode  InitMode() Cached.MainCamera == null");
        
        
        
        this.cnPlayerCamera = ((cnPlayerCamera)Cached.MainCamera.GetComponent(typeof(cnPlayerCamera)));
        if (this.cnPlayerCamera == null)
            Logger.LogError("NpcIconmode InitMode() cnPlayerCamera == null");
               

        // Dialog stays hidden until SetCameraAngle reveals it.
        showNpcDlg = false;

        bWarpFlag = false;

        TopString = "";

        bEndMode = false;
        fWarpWaitTime = 0.0f;
        bSendFlag = false;
        bSendPacket = false;

        this.pTarget = (Transform)myEvent[0];
        bool bSound = (bool)myEvent[1];
        bQuest = false;
        bVendor = false;
        this.closeSndPlayed = false;

        // Lists are cleared before rebuilding so no button or mission from a previous target
        // survives.
        StartTaskList.Clear();
        CompleteTaskList.Clear();
        ButtonArray.Clear();

        Status m_Status = (Status)pTarget.GetComponent(typeof(Status));
        iID = m_Status.iID;

        // Block PVP Battle for certain conditions
        if (m_Status.iType == 2)
        {
            // Closing right away also clears the target so nothing further is built.
            if( GameFrame.bPvpActive || IsOwnPlayerRacing() )
            {
                this.pTarget = null;
                EndMode();
                return;
            }
        }

        PrintName pName = (PrintName)this.pTarget.GetComponent(typeof(PrintName));
        if (pName)
        {
            strName = pName.GetName();
        }

        if (m_Status.iType == 3)
        {
            // Bars are tweened in before the team check, so a non-NPC target that fails the check
            // still calls EndMode with the bars moving in.
            ShowBlackLines(true);
            if (m_Status.iTeam != (int)eCHARTYPE.eCT_NPC)
            {
                pTarget = null;
                EndMode();
                return;
            }

            bNpcMode = true;

            NpcMoveController pNpcMoveController = (NpcMoveController)pTarget.GetComponent(typeof(NpcMoveController));
                      // Paired with SetSmartIndicatorDelete(false) in _endMode.
                      pNpcMoveController.SetSmartIndicatorDelete(true);


            GameObject go = GameObject.FindGameObjectWithTag("Player");

                                    // CheckQuest runs before the greeting because
                                    // NpcGreetingBubble picks its voice from the result.
                                    bQuest = CheckQuest(pNpcMoveController);
                                     bVendor = CheckVendor(pNpcMoveController);
                                    if (bSound)
                                        NpcGreetingBubble(bQuest); 

                                    NpcInteraction();

                                    iNpctype = pNpcMoveController.pTable.m_iNpcType;



                                    Logger.Log("contl.pTable.m_iNpcType "+pNpcMoveController.pTable.m_iNpcType);
                                    
             
                                        // Remembered for _enterModeEnd, which moves the camera
                                        // back faster after a race NPC.
                                        if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_RACE)
                                            this.isRaceNpc = true;
                                        else
                                            this.isRaceNpc = false;
                                        

        if (pNpcMoveController.pTable.m_iNpcNumber == 668 ||
            pNpcMoveController.pTable.m_iNpcNumber == 1067 ||
            pNpcMoveController.pTable.m_iNpcNumber == 1060)
        {
            cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_npc_value);
        }
        if (pNpcMoveController.pTable.m_iMapIcon == (int)eNPCICON.eMI_COMBI_RULE)
        {
            cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_converion);
        }
        // Added first so the store button sits at the top of the list.
        if (bVendor == true)
        {
            ButtonArray.Add(new IconString((int)ButtonType.Npc_Vendor, " " + TextManager.GetStr("ENTER STORE")));
        }

        // NPC type
                    //nanotune

                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_MACHINE_GROCERY ||
                        pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_MACHINE_BASIC ||
                        pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_MACHINE_BLUEPRINT)
                    {
                        // The three machine NPC types share one nano station button.
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_NanoTune, " " + TextManager.GetStr("NANO STATION")));
                        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_nanounite);
                    }

                    //bank
                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_BANK)
                    {
                        // Bank and local bank use the same button type; StartBank passes iNpctype
                        // so the bank window can tell them apart.
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Bank, " " + TextManager.GetStr("BANK")));
                    }
                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_LOCAL_BANK)
                    {
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Bank, " " + TextManager.GetStr("LOCAL BANK")));
                    }

                    //guidechange
                    if (pNpcMoveController.pTable.m_iNpcType >= (int)eNPCTYPE.eNT_GUIDE_1 && pNpcMoveController.pTable.m_iNpcType < (int)eNPCTYPE.eNT_GUIDE_GUIDE)
                    {
                        // Covers every guide type from GUIDE_1 up to, but not including,
                        // GUIDE_GUIDE; StartGuideChage turns the type into a 1-based guide index.
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Guide, " " + TextManager.GetStr("GUIDE CHANGER")));
                        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_blue_marvel);
                    }
                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_GUIDE_GUIDE)
                    {
                        // The GUIDE_GUIDE type gets the past-warp button instead of the guide
                        // changer.
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_TimeMachine, " " + TextManager.GetStr("WARP TO PAST")));
                    }

                    // warp
                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_WARP ||
                        pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_WARP_DROPSHIP ||
                        pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_TRANSPORT_WARP ||
                        pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_TRANSPORT_ASPIO)
                    {
                        if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_TRANSPORT_WARP ||
                            pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_TRANSPORT_ASPIO)
                        {
                            // Transport NPCs register their location as soon as they are opened,
                            // before any button is pressed.
                            CheckTransport(pNpcMoveController.pTable.m_iNpcType);
                        }

                        if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_WARP)
                        {
                            // Each warp type gets its own button type, which chooses the handler
                            // in DoNpcWindow, though all three labels read the same.
                            ButtonArray.Add(new IconString((int)ButtonType.Npc_Warp, " " + TextManager.GetStr("WARP")));
                            cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_multi_portal);
                        }
                        else if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_TRANSPORT_WARP)
                        {
                            ButtonArray.Add(new IconString((int)ButtonType.Npc_Scamp, " " + TextManager.GetStr("WARP")));
                            cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_public_dropship);
                        }
                        else if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_TRANSPORT_ASPIO)
                        {
                            ButtonArray.Add(new IconString((int)ButtonType.Npc_Monkey, " " + TextManager.GetStr("WARP")));
                            cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_public_aspio);
                        }

                    }

                    // rank or race
                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_RACE ||
                        pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_RACE_END ||
                        pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_ERAS_WARP)
                    {
                        if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_ERAS_WARP)
                        {
                            // Recall-point NPCs never show a dialog: StartRXCom does its work and
                            // closes the mode, and this return skips the buttons and the camera
                            // framing.
                            this.StartRXCom();
                            return;
                        }
                        cnOwnAvatarStatus cnAvatar = (cnOwnAvatarStatus)go.GetComponent(typeof(cnOwnAvatarStatus));
                        // A player still racing who reaches a race-end NPC with nothing to hand in
                        // goes straight to the end window with no buttons.
                        if (cnAvatar.bRingRace == true && pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_RACE_END && !bQuest)
                        {
                            Cached.MonoBehaviour.StartCoroutine(this.SetCameraAngle());
                            this.StartEECom();
                            return;
                        }
                        if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_RACE)
                        {
                            if (cnAvatar.bRingRace == true)
                            {
                                // The same race button starts or cancels, depending on whether a
                                // ring race is running.
                                ButtonArray.Add(new IconString((int)ButtonType.Npc_Ep, " " + TextManager.GetStr("CANCEL RACE")));
                            }
                            else
                            {
                                ButtonArray.Add(new IconString((int)ButtonType.Npc_Ep, " " + TextManager.GetStr("START RACE")));
                            }
                            cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_race_path);
                        }
                        // Rank button for race and race-end NPCs that reached this point.
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Rank, " " + TextManager.GetStr("RACE RANK")));
                    }

                    // combination
                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_MACHINE_COMBINATION)
                    {
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Combi, " " + TextManager.GetStr("COMBINE ITEMS")));
                        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_combi_machine);
                    }
                    // enchant
                    if (pNpcMoveController.pTable.m_iNpcType == (int)eNPCTYPE.eNT_BLACK_WEAPON_SMITH)
                    {
                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Enchant, " " + TextManager.GetStr("ENCHANT ITEMS")));
                        // Uses ButtonType.Max + 2, the break-items slot loaded by LoadExtra.
                        ButtonArray.Add(new IconString((int)ButtonType.Max + 2, " " + TextManager.GetStr("BREAK ITEMS")));
                    }

                    // ItemEquipServiceRules
                    if (pNpcMoveController.pTable.m_iServiceNumber == 10)
                    {
                        // Service number 10 selects the third equip-service rule and 9 the second;
                        // any other number leaves no rule button.
                        iRuleIndex = (int)eRULES_ID.eRI_ITEM_EQUIP_SERVICE_3;
                    }
                    else if (pNpcMoveController.pTable.m_iServiceNumber == 9)
                    {
                        iRuleIndex = (int)eRULES_ID.eRI_ITEM_EQUIP_SERVICE_2;
                    }
                    else
                    {
                        iRuleIndex = 0;
                    }

                    if (iRuleIndex > 0)
                    {
                        // Column 0 of the rules table gives the rule row; column 1 gives the
                        // string whose name becomes the button label.
                        RulesTableElement re = (RulesTableElement)TableContainer.GetTableData((int)TableContainer.TableDataType.RulesTable, 0, iRuleIndex);
                        StringTableElement se = (StringTableElement)TableContainer.GetTableData((int)TableContainer.TableDataType.RulesTable, 1, re.m_iString);

                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Rule, " " + TextManager.GetStr(se.m_strName)));
                    }

                    // Close is always the last button of an NPC menu built here.
                    ButtonArray.Add(new IconString((int)ButtonType.Npc_Exit, " " + TextManager.GetStr("CLOSE")));

                    // The coroutine is started on the shared Cached.MonoBehaviour instead of this
                    // component.
                    Cached.MonoBehaviour.StartCoroutine(this.SetCameraAngle());
                   
                }
                else
                {
                    // Player branch: a target with a stall gets a stall menu and returns early;
                    // any other player gets the full social menu.
                    bNpcMode = false;
                    bStallMenu = false;
                    StallManager.StallInfo stall=StallManager.Get(m_Status.iID);
                    if (stall != null)
                    {
                        bUserStore = false;
                        bStallMenu = true;

                        // Own stall shows manage, someone else's open stall shows browse, and a
                        // closed stall of someone else gets no store button.
                        if (stall.IsMine)
                            ButtonArray.Add(new IconString((int)ButtonType.User_Store, " " + TextManager.GetStr("MANAGE MY STORE")));
                        else if (stall.IsOpen)
                            ButtonArray.Add(new IconString((int)ButtonType.User_Store, " " + TextManager.GetStr("BROWSE STORE")));

                        // Inspect and buddy buttons need a known owner (ID above zero) who is not
                        // the local player; the buddy button also needs the owner online.
                        bool isBuddiable = (stall.OwnerID > 0) && !stall.IsMine;

                        if (isBuddiable)
                        {
                            ButtonArray.Add(new IconString((int)ButtonType.Max, " " + TextManager.GetStr("INSPECT PLAYER")));
                        }
                         
                        if (isBuddiable && stall.OwnerOnline)
                        {
                            ButtonArray.Add(new IconString((int)ButtonType.User_Buddy, " " + TextManager.GetStr("MAKE A BUDDY")));
                        }

                        ButtonArray.Add(new IconString((int)ButtonType.Npc_Exit, " " + TextManager.GetStr("CLOSE")));

                        // The target ID is stored both in the buddy manager and here.
                        cnBuddySystemManager buddyManager = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));
                        buddyManager.saveIDforIgnoreNew = m_Status.iID;
                        saveIDforIgnoreNew = m_Status.iID;

                        // Captured before the early return, so the stall path also has a cursor
                        // state for later.
                        bCursor = Screen.lockCursor;
                        return;
                    }
                    // Index Max is texture slot 24, the inspect icon from LoadExtra; the label is
                    // a fixed string.
                    ButtonArray.Add(new IconString((int)ButtonType.Max, " INSPECT PLAYER"));
                    ButtonArray.Add(new IconString((int)ButtonType.User_Trade, " " + TextManager.GetStr("INVITE TO TRADE")));
                    ButtonArray.Add(new IconString((int)ButtonType.User_Group, " " + TextManager.GetStr("INVITE TO GROUP")));
                    ButtonArray.Add(new IconString((int)ButtonType.User_Buddy, " " + TextManager.GetStr("MAKE A BUDDY")));
                    // The same button type toggles: UNIGNORE when the target is already blocked in
                    // the buddy list, IGNORE otherwise.
                    if (IsBlockedU(m_Status.iUniqueID) == true)
                    {
                        ButtonArray.Add(new IconString((int)ButtonType.User_BuddyOut, " " + TextManager.GetStr("UNIGNORE PLAYER")));
                    }
                    else
                    {
                        ButtonArray.Add(new IconString((int)ButtonType.User_BuddyOut, " " + TextManager.GetStr("IGNORE PLAYER")));
                    }

                    bUserStore = false;

                    // bUserStore also makes DoPcWindow taller to fit this extra row.
                    if (m_Status.storeState == eStoreState.eStoreOpen)
                    {
                        ButtonArray.Add(new IconString((int)ButtonType.User_Store, " " + TextManager.GetStr("User Store")));
                        bUserStore = true;
                    }

                    // Index Max + 1 is texture slot 25 and the PvP case in DoPcWindow.
                    ButtonArray.Add( new IconString( ( int )ButtonType.Max + 1, " PVP REQUEST" ) );
                    ButtonArray.Add(new IconString((int)ButtonType.Npc_Exit, " " + TextManager.GetStr("CLOSE")));

                    cnBuddySystemManager buddyManager2 = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));
                    buddyManager2.saveIDforIgnoreNew = m_Status.iID;
                    saveIDforIgnoreNew = m_Status.iID;
                }
                bCursor = Screen.lockCursor;

    }

    /// <summary>
    /// Runs when a service button other than Close is pressed: the camera moves back and the dialog
    /// hides while the window opened by that button takes over, but the mode itself is not ended.
    /// Example: a race NPC moves back at 1.2 × 3 = 3.6, so the wait before camera control returns
    /// is shorter.
    /// </summary>
    IEnumerator _enterModeEnd()
    {
       
        float moveSpd = this.isRaceNpc ? this.MoveCamSpeed * 3.0f : this.MoveCamSpeed;
        StartCoroutine(CameraHelper.MoveCameraBack(cnPlayerCamera.transform, moveSpd, EaseType.EaseInOut));
        this.cnPlayerCamera.HidePlayer(false);
        ShowBlackLines(false);
        showNpcDlg = false;
        this.isCameraAngleSet = false;
        // Camera control returns only after the move back has finished.
        yield return new WaitForSeconds(CameraHelper.GetMoveWaitTime(moveSpd)); // wait until the camera is done moving
        this.cnPlayerCamera.preventMove = false;
    }

    /// <summary>
    /// Reached through ReceiveEvent with an NPC sub type in slot 0. Warp state is reset and the
    /// buttons cleared, then the NPC manager looks up an NPC of that sub type. When found it
    /// becomes the target and WarpOK runs its checks; otherwise the mode closes.
    /// </summary>
    void NpcWarpOK ( CnEvent myEvent )
    {
        fWarpWaitTime = 0.0f;
        bSendFlag = false;
        bSendPacket = false;
        ButtonArray.Clear();
        int iNPCType = (int)myEvent[0];
        CnEvent cnNpc = new CnEvent((int)ManagerType.ManagerNpc, (int)NpcManagerElement.GetNpcBySubType);
        cnNpc[0] = iNPCType;
        CnEvent.SendEvent(cnNpc);
        if (cnNpc[0] != null)
        {
            this.pTarget = (Transform)cnNpc[0];

            Status m_Status = (Status)pTarget.GetComponent(typeof(Status));
            iID = m_Status.iID;

            WarpOK();
        }
        else
        {
            EndMode();
        }
    }

    /// <summary>
    /// Sends the full-UI special state switch for the local player; _endMode sends it when the
    /// avatar is leaving inventory mode.
    /// </summary>
    void SwitchSpecialState()
    {
        sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH sss = new sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH();
        sss.iPC_ID = Cached.localID;
        sss.iSpecialStateFlag = (int)SpecialState.eFullUI;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH)), (int)PacketType.PKTID_C2S.CL2FE_REQ_PC_SPECIAL_STATE_SWITCH, sss);
    }

	/// <summary>
	/// Lightweight reset usable from outside: clears the dialog and framing flags, reopens the talk
	/// latch and turns a talking NPC back. It does not move the camera, restore the cursor or close
	/// any window.
	/// </summary>
	public void resetTalkingNpc()
    {
        this.showNpcDlg = false;
        this.isCameraAngleSet = false;
        this.canTalkNpc = true;
            
            if (this.pTarget !=null)
            { 

            NpcMoveController npcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
            
            
            if (npcMoveController) 
            {        
                    StartCoroutine(npcMoveController.ResetRotation());
                     npcMoveController.isTalking = false; 
            }
        }
    }

    /// <summary>
    /// Close sequence started only through EndMode. With onlyNpc true, or outside NPC mode, the
    /// camera, letterbox bars, input and cursor are left as they are. It then clears the dialog
    /// flags, leaves inventory mode, restores the NPC, plays sounds, waits for the camera in NPC
    /// mode, closes the NPC dialog window and reopens canTalkNpc last.
    /// </summary>
    IEnumerator _endMode( bool onlyNpc = false )
    {
        this.cnPlayerCamera.HidePlayer(false);
        
        if (!onlyNpc && bNpcMode)
        {
            StartCoroutine(CameraHelper.MoveCameraBack(cnPlayerCamera.transform, this.MoveBackCamSpeed, EaseType.EaseInOut));
            ShowBlackLines(false);
            // Turns avatar input and main game input off while the camera moves back.
            cnMainGame.Instance().SetAvatarInputEnable(false);
            cnMainGame.Instance().bInputEnable = false;
            // Restores the cursor lock captured at the end of InitMode.
            Screen.lockCursor = bCursor;
        }

        this.showNpcDlg = false;
        this.isCameraAngleSet = false;

        cnAvatarAnimation cnPlayeranim = (cnAvatarAnimation)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarAnimation));
        if (cnPlayeranim != null)
        {
            // The special state packet is sent only when the avatar was actually in inventory
            // mode.
            if (cnPlayeranim.bInvenMode == true)
            {
                this.SwitchSpecialState();
            }
            cnPlayeranim.SetInvenMode(false);
        }
 
        if (this.pTarget !=null)
        {
            NpcMoveController npcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
           
            if (npcMoveController) 
            {
                    StartCoroutine(npcMoveController.ResetRotation());
                    npcMoveController.isTalking = false;
                    // Undoes SetSmartIndicatorDelete(true) from InitMode.
                    npcMoveController.SetSmartIndicatorDelete(false);
            }
            

            // No closing voice line after an accepted warp, since WarpOK already played the warp
            // voice.
            if (npcMoveController && !this.bWarpFlag) 
            {
                AvatarUtil.CallVoicePlay(this.pTarget, npcMoveController.pStringTable.m_strComment2, eVoice.CloseNpcUI);
            }
        }
        if (!this.closeSndPlayed)
        {
            SoundUtil.Playsound("Close_Screen");
            this.closeSndPlayed = true;
        }
        if (bNpcMode)
        {
            // Camera control returns only after the move back ends, using the same speed that
            // started the move.
            yield return new WaitForSeconds(CameraHelper.GetMoveWaitTime(this.MoveBackCamSpeed)); // wait until the camera is done moving
            this.cnPlayerCamera.preventMove = false;
        }
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.NpcDialog)); // Send close
        this.bWarpFlag = false;
        this.szReportPCName = null;
        this.szReportNameField = null;
        this.closeSndPlayed = false;
        // Reopened last, so InitMode stays refused until the whole close has run.
        this.canTalkNpc = true;
        yield return null;
    }

    /// <summary>
    /// Immediate, non-coroutine reset: shows the player again, frees the camera and clears the talk
    /// and warp state without moving the camera back, closing windows or reopening canTalkNpc.
    /// Without a target it only logs.
    /// </summary>
    public void EndModeForEventScene()
    {
        if (this.pTarget == null)
        {
            Logger.LogError("EndModeForEventScene() this.pTarget == null");
            return;
        }

        NpcMoveController npcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
        this.cnPlayerCamera.HidePlayer(false);
        if (npcMoveController != null)
        {
            npcMoveController.settingOgRot = false;
            npcMoveController.isTalking = false;
        }

        this.cnPlayerCamera.preventMove = false;
        showNpcDlg = false;
        this.isCameraAngleSet = false;

        this.bWarpFlag = false;
        this.szReportPCName = null;
        this.szReportNameField = null;
        this.closeSndPlayed = false;
    }

    /// <summary>
    /// Does nothing while the tutorial locks mode changes or while a close is already running;
    /// otherwise it takes the canTalkNpc latch and starts _endMode.
    /// </summary>
    public void EndMode( bool onlyNpc = false )
    {
        if (cntutorialscript.IsLock(cntutorialscript.eLock.ModeChange))
        {
            return;
        }

        if (!this.canTalkNpc)
            return;

        this.canTalkNpc = false;
        StartCoroutine(this._endMode(onlyNpc));
    }

    /// <summary>
    /// ElementFuncNumber must be a FuncType value from 0 to 2: InitMode, ReceivePacket or
    /// NpcWarpOK.
    /// </summary>
    public void ReceiveEvent ( CnEvent myEvent )
    {
        arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
    }

    /// <summary>
    /// Handles server replies; setting iReturn to 1 marks the packet as handled by this component.
    /// </summary>
    public void ReceivePacket ( CnEvent myEvent )
    {
        csSocketData msg = (csSocketData)myEvent[0];
        switch (msg.GetPacketType())
        {
            case ( int )PacketType.PKTID_S2C.FE2CL_REP_PC_TASK_COMPLETE_SUCC:
            case ( int )PacketType.PKTID_S2C.FE2CL_REP_PC_TASK_COMPLETE_FAIL:
                // Task replies count only if this component sent the CompleteTask request; the
                // lists are then rebuilt so a handed-in mission leaves the dialog.
                if (bSendPacket == true)
                {
                    bSendPacket = false;

                    NpcMoveController pNpcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
                    bQuest = CheckQuest(pNpcMoveController);
                    myEvent.iReturn = 1;
                }
                break;
            // An accepted warp closes the interaction mode.
            case ( int )PacketType.PKTID_S2C.FE2CL_REP_PC_WARP_USE_NPC_SUCC: // Warp entry
                this.EndMode();
                myEvent.iReturn = 1;
                break;
            case ( int )PacketType.PKTID_S2C.FE2CL_REP_PC_WARP_USE_NPC_FAIL: // Warp entry
                sP_FE2CL_REP_PC_WARP_USE_NPC_FAIL pinWarpFail = msg.GetStructT<sP_FE2CL_REP_PC_WARP_USE_NPC_FAIL>(0);
                // Error codes 0 and 1 show the same system message with the code as its argument;
                // other codes show nothing but are still marked handled.
                switch (pinWarpFail.iErrorCode)
                {
                    case 0:
                        cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 173, "EndMode", "", new string[] { pinWarpFail.iErrorCode.ToString() });
                        break;
                    case 1:
                        cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 173, "EndMode", "", new string[] { pinWarpFail.iErrorCode.ToString() });
                        break;
                }
                myEvent.iReturn = 1;
                break;
            case ( int )PacketType.PKTID_S2C.FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC:
                sP_FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC transLocSucc = msg.GetStructT<sP_FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC>(0);
                // The banner text depends on the transport type echoed back by the server.
                if (transLocSucc.eTT == (int)eTransportType.eTT_WARP)
                {
                    TopString = TextManager.GetStr("New warp hub registered in your NanoCom!");
                }
                else
                {
                    TopString = TextManager.GetStr("New transportation hub registered in your NanoCom!");
                }
                break;
        }
    }

    /// <summary>
    /// Opens the item shop for the first vendor row carrying this NPC's number; with no match
    /// nothing opens.
    /// </summary>
    void StartVendor()
    {
        NpcMoveController pNpcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
        CnEvent cn2 = new CnEvent((int)ManagerType.Table, (int)TableDataManagerElement.ElementType.GetTable);
        cn2[0] = (int)TableContainer.TableDataType.VendorData;
        CnEvent.SendEvent(cn2);

        VendorTableScript vts = (VendorTableScript)cn2[0];
        VendorItemElement[] pItemData = vts.m_pItemData;
        int iAmount = pItemData.Length;
        for (int i = 0; i < iAmount; ++i)
        {
            VendorItemElement item = pItemData[i];
            if (pNpcMoveController.pTable.m_iNpcNumber == item.m_iNpcNumber)
            {
                // The shop is closed before it is reopened with this NPC's number and transform.
                CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.ItemShop);

                CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), item.m_iNpcNumber, item.m_iNpcNumber, this.pTarget); // Send SHOP
                cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_store);
                break;
            }
        }

    }

    /// <summary>
    /// Closes and reopens the nano tune window for the current target.
    /// </summary>
    void StartNanoMachine(int iType)
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.NanoTune);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), 0, this.pTarget); // Send NANO TUNE
    }

    /// <summary>
    /// The bank window gets the NPC type and ID, which separates bank from local bank.
    /// </summary>
    void StartBank()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.BankStorage);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), this.iNpctype, this.iID); 
        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_nano_tower);
    }

    void StartMission()
    {
    }

    /// <summary>
    /// The requirement checks and the send are done by WarpOK.
    /// </summary>
    void StartWarp()
    {
        CnEvent cn = new CnEvent((int)ManagerType.TableData, (int)TableDataManagerElement.ElementType.GetTable);
        cn[0] = (int)TableContainer.TableDataType.InstanceData;
        CnEvent.SendEvent(cn);
        InstanceTableScript ts = (InstanceTableScript)cn[0];
        WarpOK();
    }


    /// <summary>
    /// Finds the first warp row whose NPC number matches the target and fills the warp packet from
    /// it. Checks run in order (money, level, required item, use item, task, group distance); the
    /// first failure sets a message code, and later checks are skipped because each needs the code
    /// to still be 0. A failure shows that message and ends the mode; success arms the 1.5-second
    /// send in Update.
    /// </summary>
    void WarpOK()
    {
        NpcMoveController pNpcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
        CnEvent cn = new CnEvent((int)ManagerType.TableData, (int)TableDataManagerElement.ElementType.GetTable);
        cn[0] = (int)TableContainer.TableDataType.InstanceData;
        CnEvent.SendEvent(cn);

        InstanceTableScript ts = (InstanceTableScript)cn[0];
        Transform player = UserContainer.GetPlayer();
        cnOwnAvatarStatus cnAvatarStatus = (cnOwnAvatarStatus)player.GetComponent(typeof(cnOwnAvatarStatus));
        Status ownStatus = (Status)player.GetComponent(typeof(Status));


        int iWarpCode = 0;

        WarpElement[] pWarpData = ts.m_pWarpData;
        int iWarpAmount = pWarpData.Length;
              
        for (int i = 0; i < iWarpAmount; ++i)
        {
            WarpElement warpElement = pWarpData[i];
            if (pNpcMoveController.pTable.m_iNpcNumber == warpElement.m_iNpcNumber)
            {
                warp.iNPC_ID = iID;
                warp.iWarpID = warpElement.m_iWarpNumber;
                warp.eIL1 = (int)eItemLocation.eIL_WARP;
                warp.eIL2 = (int)eItemLocation.eIL_WARP;
                
                // Not enough taros for the warp cost.
                if (cnAvatarStatus.iTaros < warpElement.m_iCost)
                {
                    iWarpCode = 110;
                }

                // Player level below the warp's level limit.
                if (iWarpCode == 0 && ownStatus.iLevel < warpElement.m_iLimit_Level)
                {
                    iWarpCode = 111;
                }

                // Required item check: quest-type items are searched in the task inventory, others
                // in the equip inventory. The reply in slot 0 is an item slot, and a negative slot
                // means the item is missing.
                if (iWarpCode == 0 && warpElement.m_iLimit_ItemID != 0)
                {
                    cn = new CnEvent((int)ManagerType.Inventory, (int)InventoryManagerElement.ElementType.CheckItem);
                    if (warpElement.m_iLimit_ItemType == (int)InventoryManagerScript.sItemType.eItemType_Quest)
                        cn[0] = (int)eItemLocation.eIL_TASK;
                    else
                        cn[0] = (int)eItemLocation.eIL_EQUIP;
                    cn[1] = 0;
                    cn[2] = warpElement.m_iLimit_ItemID;
                    cn[3] = warpElement.m_iLimit_ItemType;
                    CnEvent.SendEvent(cn);
                    warp.iItemSlot1 = (int)cn[0];

                    if (warp.iItemSlot1 < 0)
                    {
                        iWarpCode = 112;
                    }
                }
                if (iWarpCode == 0 && warpElement.m_iLimit_UseItemID != 0)
                {
                    cn = new CnEvent((int)ManagerType.Inventory, (int)InventoryManagerElement.ElementType.CheckItem);
                    if (warpElement.m_iLimit_ItemType == (int)InventoryManagerScript.sItemType.eItemType_Quest)
                        cn[0] = (int)eItemLocation.eIL_TASK;
                    else
                        cn[0] = (int)eItemLocation.eIL_EQUIP;
                    cn[1] = 0;
                    cn[2] = warpElement.m_iLimit_UseItemID;
                    cn[3] = warpElement.m_iLimit_UseItemType;
                    CnEvent.SendEvent(cn);
                    warp.iItemSlot2 = (int)cn[0];

                    if (warp.iItemSlot2 < 0)
                    {
                        iWarpCode = 113;
                    }
                }
                // A task requirement that is not valid fails, unless the player is already playing
                // the warp's mission, in which case the code goes back to 0.
                if (iWarpCode == 0 && warpElement.m_iLimit_TaskID != 0)
                {
                    Logger.LogWarning("warpElement.m_iLimit_TaskID != 0 warpElement.m_iLimit_TaskID: " + warpElement.m_iLimit_TaskID);
                    cn = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.GetValidTask);
                    cn[0] = warpElement.m_iLimit_TaskID;
                    CnEvent.SendEvent(cn);
                    if ((bool)cn[0] == false)
                    {
                        Logger.LogWarning("!(bool)cnEvent[0]");
                        iWarpCode = 114;
                        cn = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.GetPlayMissionArray);
                        CnEvent.SendEvent(cn);
                        IEnumerator missionEnum = ((ArrayList)cn[0]).GetEnumerator();
                        while (missionEnum.MoveNext())
                        {
                            if (((cnMissionNode)missionEnum.Current).m_MissionElement.m_iHMissionID == warpElement.m_iMissionID)
                            {
                                iWarpCode = 0;
                            }
                        }
                    }
                }
                // Group warps need every other member within 5 units of the NPC on the horizontal
                // plane. Example: an offset of (3, 0, 4) gives 5 and passes; (3, 10, 5) gives √(9
                // + 25) ≈ 5.83 once height is dropped and fails. The loop stops at the first
                // member too far away.
                if (iWarpCode == 0 && warpElement.m_iWarpGroupType == 1)
                {
                    cnGroupManager groupManager = (cnGroupManager)GlobalManager.GetManager((int)ManagerType.Group).GetComponent(typeof(cnGroupManager));
                    for (int iMember = 0; iMember < groupManager.m_iGroupSize; ++iMember)
                        if ((long)groupManager.m_sGroupInfo[iMember].iPCUID != ownStatus.iUniqueID)
                        {
                            Vector3 pos = new Vector3();
                            CoordUtil.ServerToClient(ref groupManager.m_sGroupInfo[iMember].iX,
                                                     ref groupManager.m_sGroupInfo[iMember].iY,
                                                     ref groupManager.m_sGroupInfo[iMember].iZ,
                                                     ref pos);
                            Vector3 npcpos = this.pTarget.position - pos;
                            npcpos.y = 0;

                            if (npcpos.magnitude > 5.0f)
                            {
                                iWarpCode = 115;
                                break;
                            }



                        }

                }

                if (iWarpCode != 0)
                {

                    Logger.Log("iWarrpCode " + iWarpCode);
                    cnSystemMessageManager.SendSystemMessageBox(base.gameObject, iWarpCode, "", "", null);
                    EndMode();
                    return;
                }

                // Update counts this down and sends the warp packet when it reaches zero.
                fWarpWaitTime = 1.5f;

                if (cntutorialscript.bTutorial == true)
                {
                    CnEvent cn2 = new CnEvent((int)ManagerType.Tutorial, (int)TutorialManagerElement.ElementType.RunTutorial);
                    cn2[0] = (int)GUIScreenName.GUIScreenVehicleMode;
                    cn2[1] = (int)ButtonName.VehicleButtonQuest;
                    CnEvent.SendEvent(cn2);
                }

                SoundUtil.Playsound(pTarget, "Dexbot_Warp");

			    // The effect spawns at the player's position once its asset has loaded.
			    StartCoroutine(this.LoadWarpEffect(player));

                // True only for instance warps whose target map index lies between 1 and the
                // instance table length minus 1 and whose instance row has m_iIsEP at or below 0.
                // A map number of 0 or past the table end gives false.
                GameFrame.bPendingInstanceWarp = warpElement.m_iIsInstance != 0 &&
                    warpElement.m_iToMapNum > 0 &&
                    ts.m_pInstanceData != null &&
                    warpElement.m_iToMapNum < ts.m_pInstanceData.Length &&
                    ts.m_pInstanceData[warpElement.m_iToMapNum].m_iIsEP <= 0;
                if (this.pTarget)
                {
                    NpcMoveController npcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
                    if (npcMoveController && npcMoveController.pStringTable != null)
                    {
                        AvatarUtil.CallVoicePlay(this.pTarget, npcMoveController.pStringTable.m_strComment2, eVoice.WarpOK);
                    }
              
                    // Stops _endMode from playing the closing voice after this warp.
                    bWarpFlag = true;
                }
                
                // Only the first matching warp row is used.
                break;
            }
        }

    }

    /// <summary>
    /// Waits one frame at a time until the preload request completes, then spawns the warp effect
    /// at the player's position and rotation. A null request spawns at once.
    /// </summary>
    IEnumerator LoadWarpEffect(Transform myuser)
    {

        AssetBundleRequest loadAssetBundle = EffectController.PreloadEffect((int)eEffectType.eEffect_Warp_Active);
        if (loadAssetBundle != null)
        {
            while (!loadAssetBundle.isDone)
            {
                yield return 0;
            }
        }
        EffectController.InstantiateEffect((int)eEffectType.eEffect_Warp_Active, myuser.position, myuser.rotation);
    }

    /// <summary>
    /// A missing target ends the mode instead of opening the transport window.
    /// </summary>
    void StartTransport()
    {
        if (this.pTarget == null)
        {
            EndMode();
            return;
        }
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.TransportDexpoad);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), this.pTarget, false);
    }

    void StartRank()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.XEnduranceRank);
        // The rank window opens in sort mode with the NPC's name.
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), (int)WindowManagerElement.WindowMode.Sort, this.strName); // Send RANK
    }

    void StartRule()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.Rules);
        // Opens the rules window on the row chosen in InitMode.
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), (int)this.iRuleIndex); // Send Rule
    }

    /// <summary>
    /// StartSECom and StartEECom open the same interaction window, differing only in the race mode
    /// type passed.
    /// </summary>
    void StartSECom()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.NPCInteraction);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), cnRaceMode.Type.StartEcom, this.pTarget); // Send ECOM
    }

    void StartEECom()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.NPCInteraction);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), cnRaceMode.Type.EndEcom, this.pTarget); // Send ECOM
    }

    /// <summary>
    /// Registers this NPC as the player's recall point. The three equipped nano slots are scanned;
    /// a slot value above 0 indexes the nano bank, and a nano whose skill type is beam portal or
    /// recall point qualifies. Registration is sent only when the recall point is not already this
    /// NPC. The mode always closes at the end.
    /// </summary>
    private void StartRXCom()
    {
        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_recall);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            cnOwnAvatarStatus cnAvatarStatus = (cnOwnAvatarStatus)player.GetComponent(typeof(cnOwnAvatarStatus));
            bool flag = false;
            for (int i = 0; i < 3; i++)
            {
                // A slot value of 0 means that slot has no nano equipped.
                if (cnAvatarStatus.iNanoSlot[i] > 0)
                {
                    int iNanoID = cnAvatarStatus.aNanoBank[cnAvatarStatus.iNanoSlot[i]].iSkillID;

                    CnEvent cn = new CnEvent((int)ManagerType.TableData, (int)TableDataManagerElement.ElementType.GetTableData);
                    cn[0] = (int)TableContainer.TableDataType.SkillTable;
                    cn[1] = 0;
                    cn[2] = iNanoID;
                    CnEvent.SendEvent(cn);

                    SkillElement se = (SkillElement)cn[0];
                    Logger.Log("Recall Point: " + iNanoID + " " + se.m_iSkillType);
                    if (se.m_iSkillType == (int)eSkillType.eST_BEAMPORTAL || se.m_iSkillType == (int)eSkillType.eST_RECALL_POINT)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            if (flag)
            {
                // Already registered at this NPC: no message, packet or effect change, only the
                // closing EndMode below.
                if (cnAvatarStatus != null && cnAvatarStatus.iRXCom != this.iID)
                {
                    priteLioNanocom.SendMessageBox(base.gameObject, 0, "Recall Point registered! Use your Recall Nano to return to this point.", 6, player, "", "", null);
                    NpcMoveController pNpcMoveController = (NpcMoveController)this.pTarget.GetComponent(typeof(NpcMoveController));
                    if (pNpcMoveController.pEffectGameIcon != null)
                    {
                        // Removes the NPC's game icon effect once the recall point is set here.
                        Destroy(pNpcMoveController.pEffectGameIcon);
                        pNpcMoveController.pEffectGameIcon = null;
                        SoundUtil.Playsound("Action_Sucess");
                    }

                    sP_CL2FE_REQ_REGIST_RXCOM rxCom = new sP_CL2FE_REQ_REGIST_RXCOM();
                    rxCom.iNPCID = this.iID;
                    CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_REGIST_RXCOM)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_REGIST_RXCOM, rxCom);
                    Logger.Log("sP_CL2FE_REQ_REGIST_RXCOM" + this.iID);
                }
            }
            else
            {
                priteLioNanocom.SendMessageBox(base.gameObject, 0, "Unable to register. No Recall Nano Equipped.", 6, player, "", "", null);
            }
        }
        this.EndMode();
    }

    /// <summary>
    /// The past-warp button opens a separate dialog when the payment flag is 0. Otherwise the guide
    /// window opens with index 0 for GUIDE_GUIDE and iType − GUIDE_1 + 1 for the others: GUIDE_1
    /// gives 1, GUIDE_1 + 2 gives 3.
    /// </summary>
    void StartGuideChage(int iType, int iButIndex)
    {
        if (iButIndex == (int)ButtonType.Npc_TimeMachine && CnCharSelectionMode.iPaymentFlag == 0)
        {
            CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.ZuTholpakDialog);
            CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), (int)eGUIZuDialog.WARP_TO_TIME_MACHINE);
        }
        else
        {
            CnEvent ce = new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close);
            ce[0] = (int)WindowManagerElement.WindowType.GuideMode;
            CnEvent.SendEvent(ce);

            ce = new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0);
            if (iType == (int)eNPCTYPE.eNT_GUIDE_GUIDE)
            {
                ce[0] = 0;
            }
            else
            {
                ce[0] = iType - (int)eNPCTYPE.eNT_GUIDE_1 + 1;
            }
            ce[1] = pTarget;
            CnEvent.SendEvent(ce);
        }
    }

    /// <summary>
    /// Sends a trade offer from the local player to the target, recording the local player as the
    /// requester, then closes the mode.
    /// </summary>
    void StartTrade()
    {
        // send game request to other user
        if (this.pTarget == null)
        {
            return;
        }
        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_trade);
        sP_CL2FE_REQ_PC_TRADE_OFFER invite = new sP_CL2FE_REQ_PC_TRADE_OFFER();

        Transform player = UserContainer.GetPlayer();
        Status pStatus = (Status)player.GetComponent(typeof(Status));
        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));

        invite.iID_From = pStatus.iID;
        invite.iID_To = TargetStatus.iID;
        invite.iID_Request = pStatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_PC_TRADE_OFFER, invite);
        EndMode();

    }

    /// <summary>
    /// Sends a PvP invite to the target's ID, then closes the mode.
    /// </summary>
    void StartPVP()
    {
        // send PvP with other user
        if (this.pTarget == null)
        {
            return;
        }

        sP_CL2FE_REQ_PVP_INVITE invite = new sP_CL2FE_REQ_PVP_INVITE();
        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));
        invite.iID_To = TargetStatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PVP_INVITE)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_PVP_INVITE, invite);
        EndMode();
    }

    /// <summary>
    /// Closes the mode first and then reads the target, which stays set because _endMode does not
    /// clear pTarget. Mode 1 opens the stall window on the target's stall.
    /// </summary>
    void StartStore()
    {
        if (this.pTarget == null)
        {
            return;
        }
        EndMode();
        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.StallManage);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), 1, TargetStatus.iID);
    }

    /// <summary>
    /// True only when the target has a Status, a stall is registered under its ID and that stall
    /// belongs to the local player.
    /// </summary>
    bool TargetStallIsMine()
    {
        if (this.pTarget == null)
        {
            return false;
        }
        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));
        if (TargetStatus == null)
        {
            return false;
        }
        StallManager.StallInfo stall = StallManager.Get(TargetStatus.iID);
        return stall != null && stall.IsMine;
    }

    /// <summary>
    /// Same as StartStore but opens the stall window in mode 2 for the local player's own stall.
    /// </summary>
    void StartStallManage()
    {
        if (this.pTarget == null)
        {
            return;
        }
        EndMode();
        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.StallManage);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), 2, TargetStatus.iID);
    }

    /// <summary>
    /// Sends a group invite to the target's ID, then closes the mode.
    /// </summary>
    void StartGroup()
    {
        // send party group request to other user
        if (this.pTarget == null)
        {
            return;
        }
        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_coop);
        sP_CL2FE_REQ_PC_GROUP_INVITE invite = new sP_CL2FE_REQ_PC_GROUP_INVITE();

        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));
        invite.iID_To = TargetStatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GROUP_INVITE)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_PC_GROUP_INVITE, invite);
        EndMode();
    }

    /// <summary>
    /// Builds a buddy request from the target's ID and unique ID; a stall target uses the stall
    /// owner's ID for both fields. If the target's unique ID is already in the buddy list, a
    /// message shows instead (blocked or already a buddy) and no packet is sent. The mode closes in
    /// every case past the null check.
    /// </summary>
    void StartBuddy()
    {
        // send game request to other user
        if (this.pTarget == null)
        {
            return;
        }
        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_friends);
        sP_CL2FE_REQ_REQUEST_MAKE_BUDDY request = new sP_CL2FE_REQ_REQUEST_MAKE_BUDDY();

        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));
        cnAvatarStatus buddy = (cnAvatarStatus)pTarget.GetComponent(typeof(cnAvatarStatus));
        request.iBuddyID = TargetStatus.iID;
        request.iBuddyPCUID = TargetStatus.iUniqueID;

        StallManager.StallInfo stall = StallManager.Get(TargetStatus.iID);

        if (stall != null)
        {
            request.iBuddyID = stall.OwnerID;
            request.iBuddyPCUID = stall.OwnerID;
        }

        int iBuddy = GetBuddySlotU(TargetStatus.iUniqueID);
        if (iBuddy != -1)
        {
            cnBuddySystemManager buddyManager = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));

            // The real name is shown only when the slot's name check flag is 1; otherwise the name
            // is "Player" followed by the stored unique ID.
            string strBuddyName = buddy.szFirstName + " " + buddy.szLastName;
            if (buddyManager.m_sBuddyList[iBuddy].iNameCheckFlag != 1)
            {
                strBuddyName = "Player " + buddyManager.m_sBuddyList[iBuddy].iPCUID;
            }

            int iMsgType = ( int )CustomerSupportID.CS_BUDDY_EXIST;
            if (buddyManager.m_sBuddyList[iBuddy].bBlocked != 0)
            {
                iMsgType = ( int )CustomerSupportID.CS_BUDDY_BLOCKED;
            }
            priteLioNanocom.SendMessageBox(base.gameObject, 0, ( int )iMsgType, 7, null, "", "", new string[] { strBuddyName });
            SoundUtil.Playsound("Action_Failure01");
        }
        else
        {
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_REQUEST_MAKE_BUDDY)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_REQUEST_MAKE_BUDDY, request);
        }
        EndMode();
    }

    /// <summary>
    /// Shows a fixed system message; no club request is sent.
    /// </summary>
    void StartClub()
    {
        cnSystemMessageManager.SendSystemMessageBox(base.gameObject, ( int )eSTRINGBOX.eSTRING_492);
    }

    /// <summary>
    /// Scans the first 50 buddy slots; a slot with unique ID 0 is empty and skipped, and the first
    /// slot with this unique ID decides. Returns false when no slot matches.
    /// </summary>
    private bool IsBlockedU(long iTargetUID)
    {
        cnBuddySystemManager buddyManager = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));
        for (int i = 0; i < 50; ++i)
        {
            if (buddyManager.m_sBuddyList[i].iPCUID != 0 && iTargetUID == buddyManager.m_sBuddyList[i].iPCUID)
            {
                return (buddyManager.m_sBuddyList[i].bBlocked != 0) ? true : false;
            }
        }
        return false;
    }

    /// <summary>
    /// Same scan as IsBlockedU, matched by the numeric player ID; a zero ID marks an empty slot.
    /// </summary>
    private bool IsBlocked(int iTargetID)
    {
        cnBuddySystemManager buddyManager = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));
        for (int i = 0; i < 50; ++i)
        {
            if (buddyManager.m_sBuddyList[i].iID != 0 && iTargetID == buddyManager.m_sBuddyList[i].iID)
            {
                return (buddyManager.m_sBuddyList[i].bBlocked != 0) ? true : false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first of the 50 slots whose ID matches, or -1.
    /// </summary>
    private int GetBuddySlot(int iTargetID)
    {
        cnBuddySystemManager buddyManager = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));
        for (int i = 0; i < 50; ++i)
        {
            if (buddyManager.m_sBuddyList[i].iID != 0 && iTargetID == buddyManager.m_sBuddyList[i].iID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the first of the 50 slots whose unique ID matches, or -1.
    /// </summary>
    private int GetBuddySlotU(long iTargetUID)
    {
        cnBuddySystemManager buddyManager = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));
        for (int i = 0; i < 50; ++i)
        {
            if (buddyManager.m_sBuddyList[i].iPCUID != 0 && iTargetUID == buddyManager.m_sBuddyList[i].iPCUID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Toggles ignore for the target. A blocked buddy is removed from the list; an unblocked buddy
    /// has its slot set to blocked; a player not in the list gets a direct block request. The mode
    /// then closes.
    /// </summary>
    void StartBuddyOut()
    {
        // remove from buddy list
        if (this.pTarget == null)
        {
            return;
        }
        cnFirstUseSysManager.CheckCondition((int)eCSTUI.GUI_friend_no);
        Status TargetStatus = (Status)pTarget.GetComponent(typeof(Status));

        if (IsBlockedU(TargetStatus.iUniqueID) == true)
        {
            sP_CL2FE_REQ_REMOVE_BUDDY out_msg = new sP_CL2FE_REQ_REMOVE_BUDDY();
            out_msg.iBuddyPCUID = TargetStatus.iUniqueID;
            // GetBuddySlotU returns -1 when not found, so the slot check below skips the send in
            // that case.
            out_msg.iBuddySlot = ( sbyte )GetBuddySlotU(TargetStatus.iUniqueID);
            if (out_msg.iBuddySlot >= 0)
            {
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_REMOVE_BUDDY)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_REMOVE_BUDDY, out_msg);
            }
            Logger.Log("IsBlockedU");
        }
        else
        {

            cnBuddySystemManager buddyManager = ((cnBuddySystemManager)GlobalManager.GetManager((int)ManagerType.ManagerBuddy).GetComponent(typeof(cnBuddySystemManager)));
            int iBuddy = 0;
            // Leaves iBuddy at 50 when no slot matches, which selects the direct block below.
            for (; iBuddy < 50; ++iBuddy)
            {
                if (buddyManager.m_sBuddyList[iBuddy].iPCUID != 0 && TargetStatus.iUniqueID == buddyManager.m_sBuddyList[iBuddy].iPCUID)
                {
                    break;
                }
            }
            if (iBuddy < 50)
            {
                sP_CL2FE_REQ_SET_BUDDY_BLOCK block = new sP_CL2FE_REQ_SET_BUDDY_BLOCK();
                block.iBuddyPCUID = TargetStatus.iUniqueID;
                block.iBuddySlot = ( sbyte )iBuddy;
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SET_BUDDY_BLOCK)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_SET_BUDDY_BLOCK, block);
            }
            else
            {
                sP_CL2FE_REQ_SET_PC_BLOCK request = new sP_CL2FE_REQ_SET_PC_BLOCK();
                request.iBlock_ID = TargetStatus.iID;
                request.iBlock_PCUID = TargetStatus.iUniqueID;
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SET_PC_BLOCK)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_SET_PC_BLOCK, request);
            }
        }
        EndMode();
    }

    /// <summary>
    /// Every frame: scales the GUI around the centre, disables all controls while a system popup,
    /// warp countdown, sent warp or task request is pending, and then draws the NPC window, the
    /// player menu, or the report window when a report has been started.
    /// </summary>
    void OnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);


        if (cnSystemMessageManager.IsSysPopUp() || fWarpWaitTime > 0 || bSendFlag == true || bSendPacket == true)
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }
        GUI.skin = pMenuSkin;
        GUI.depth = 8;
        if (bNpcMode == false)
        {
            if (szReportPCName == null)
                DoPcWindow();
            else
            {
                // The chat component is searched once and cached; without it nothing is drawn this
                // frame.
                if (pGuiChat == null)
                {
                    this.pGuiChat = (PriteLioChat)FindObjectOfType(typeof(PriteLioChat));
                    if (this.pGuiChat == null)
                    {
                        return;
                    }
                }

                object[] guiStyles = pGuiChat.GetInputGUIStyles();

                Rect rctButton = new Rect(0, 0, Screen.width, Screen.height);

                // Full-screen window with ID 99, raised to the front so it covers the other GUI.
                GUI.Window(99, rctButton, this.DoReportWindow, "", (GUIStyle)guiStyles[6]);
                GUI.BringWindowToFront(99);
            }
                
        }
        else
        {
            this.DoNpcWindow();
        }
    }

    /// <summary>
    /// Player menu. Default height is 440 with a store row and 393 without. Stall menus size to
    /// content: width is the widest label plus 48, with 212 as the minimum, plus 30 padding, and
    /// height is 62 + 47 per button; four buttons give 250. The window is centred at three quarters
    /// of the screen width.
    /// </summary>
    void DoPcWindow()
    {
        Rect rctWin = new Rect(0, 0, 242, 440);

        if (!bUserStore)
        {
            rctWin = new Rect(0, 0, 242, 393);
        }

        if (bStallMenu)
        {
            float maxWidth = 242 - 30;
            foreach (var b in ButtonArray)
            {
                float buttonWidth = GUI.skin.button.CalcSize(new GUIContent(((IconString)b).IconName)).x + 48;
                if (buttonWidth > maxWidth)
                {
                    maxWidth = buttonWidth;
                }
            }
            //Adjust player pop up for number of rows
            rctWin = new Rect(0, 0, maxWidth + 30, 62 + ButtonArray.Count * 47);
        }
        rctWin.x = Screen.width * 3 / 4 - rctWin.width / 2;
        rctWin.y = Screen.height / 2 - 169;

        int offset = 0;
        GUI.BeginGroup(rctWin, GUI.skin.GetStyle("multi_win"));

            GUI.Label(new Rect(15f, 10f, 190f, 40f), strName);
            //close
            if (GUI.Button(new Rect(rctWin.width - 36, 0.5f, 32, 32), "", GUI.skin.GetStyle("CloseButton")))
            {
                SoundUtil.ButtonSound();
                EndMode();
            }
            
            foreach (IconString iconStr in ButtonArray)
            {
                // Rows are 44 high on a 47 pitch starting at y = 50, inset 15 on each side.
                Rect rctButton = new Rect(0, 0, rctWin.width - 30, 44);
                rctButton.x = 15;
                rctButton.y = 50 + 47 * offset;

                offset++;

                if (GUI.Button(rctButton, new GUIContent(iconStr.IconName, pButtonTex[iconStr.IconIndex])))
                {
                    SoundUtil.ButtonSound();
                    switch (iconStr.IconIndex)
                    {
                        case ( int )ButtonType.User_Trade:
                            StartTrade();
                            break;
                        case ( int )ButtonType.User_Group:
                            {
                                StartGroup();
                                break;
                            }
                        case ( int )ButtonType.User_Buddy:
                            {
                                StartBuddy();
                                break;
                            }
                        case ( int )ButtonType.User_Club:
                            {
                                StartClub();
                                break;
                            }
                        case ( int )ButtonType.User_BuddyOut:
                            {
                                // The label, not the button type, decides between reporting and
                                // ignoring.
                                if (iconStr.IconName.Contains("REPORT PLAYER"))
                                {
                                    ReportPlayer();
                                }
                                else
                                {
                                    StartBuddyOut();
                                }
                                break;
                            }
                        case ( int )ButtonType.Npc_Exit:
                            {
                                this.EndMode();
                                break;
                            }
                            
                        case ( int )ButtonType.User_Store:
                            // One store button type serves both cases; ownership picks manage or
                            // browse.
                            if (TargetStallIsMine())
                            {
                                StartStallManage();
                            }
                            else
                            {
                                StartStore();
                            }
                            break;
                            
                        case ( int )ButtonType.Max: // inspect player
                            InspectPlayer();
                            break;
                            
                        case ( int )ButtonType.Max + 1: // pvp request
                            StartPVP();
                            break;
                    }
                }
            }
        GUI.EndGroup();

    }

    /// <summary>
    /// Tweens both bars over 0.6 seconds. The top bar moves between y = 0 (shown) and y = −height
    /// (above the screen). The bottom bar's y is an offset added to the screen height in
    /// DoNpcWindow: with height 110, shown is −110, so the bar fills the bottom 110 pixels, and
    /// hidden is 0, just below the screen.
    /// </summary>
    public void ShowBlackLines(bool state)
    {
        Cached.CnTweenHandler.TweenRect(x => TopBlackLineRect = x, TopBlackLineRect,
            new Rect(0, state ? 0 : -TopBlackLineRect.height, Screen.width, TopBlackLineRect.height), 0.6f, TweenEase.EaseInOutQuad);
        Cached.CnTweenHandler.TweenRect(x => BottomBlackLineRect = x, BottomBlackLineRect,
            new Rect(0, state ? -BottomBlackLineRect.height : BottomBlackLineRect.height - 110, Screen.width, BottomBlackLineRect.height), 0.6f, TweenEase.EaseInOutQuad);
    }

    /// <summary>
    /// Draws the letterbox bars every frame in NPC mode, then the dialog only once showNpcDlg is
    /// set. The dialog uses the mission layout when bQuest is true and a plain menu otherwise, and
    /// the buttons run their handlers, starting the camera return for anything but Close.
    /// </summary>
    void DoNpcWindow()
    {
        //Top black line
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.BeginGroup(rect);
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopCenter);
        GUI.DrawTexture(new Rect(TopBlackLineRect.x, TopBlackLineRect.y, rect.width, TopBlackLineRect.height), this.BlackTextue);
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomCenter);
        //Bottom black line
        GUI.DrawTexture(new Rect(BottomBlackLineRect.x, rect.height + BottomBlackLineRect.y, rect.width, BottomBlackLineRect.height), this.BlackTextue);
        GUI.EndGroup();
        
        if (!this.showNpcDlg)
        {
            return;
        }
        Rect winRect;
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        foreach (IconString iconStr in ButtonArray)
        {
            // The full-inventory warning appears only on a race NPC's start or cancel button, and
            // only when there is no free bag slot.
            if (iconStr.IconIndex == ( int )ButtonType.Npc_Ep && iNpctype == ( int )eNPCTYPE.eNT_RACE)
            {
                // Asks the inventory for free equip space each frame; a reply of 0 shows the
                // warning.
                CnEvent ce = new CnEvent((int)ManagerType.Inventory, (int)InventoryManagerElement.ElementType.CheckInvenSpace);
                CnEvent.SendEvent(ce, (int)eItemLocation.eIL_EQUIP, 0);
                if ((int)ce[0] == 0)
                {
                    Color color = GUI.color;
                    GUI.color = new Color(1, 0, 0);
                    GUI.Label(new Rect((Screen.width - 400) / 2, Screen.height * 100f / 638f / 2, 400, 30), TextManager.GetStr( "YOUR INVENTORY IS FULL. YOU WILL BE UNABLE TO ACCEPT ANY ITEM REWARDS." ) , pMenuSkin.GetStyle("BigFont16"));
                    GUI.color = color;
                }
            }
        }
        
        if (TopString.Length > 0)
        {
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height * 100f / 638f), this.TopString, GUI.skin.GetStyle("BigFont16"));
        }

        // Mission layout sizing: 50 header, then a section of 25 + 32 per row for hand-ins (up to
        // 4) and available missions (the remaining of 4), then 131 + 54 per button beyond two, or
        // 76 for a single button. Example: 1 hand-in, 2 available and 3 buttons give 50 + 57 + 89
        // + 185 = 381.
        winRect = new Rect(0, 0, 1000, 1000);
        if (this.bQuest)
        {
            winRect.width = (float)332;
            winRect.height = (float)50;
            int iCompSize = Mathf.Min(4, CompleteTaskList.Count);
            int iStartSize = Mathf.Min(4 - iCompSize, StartTaskList.Count);
            if (iStartSize > 0)
            {
                winRect.height += 25;
                winRect.height += (float)((int)iStartSize * 32);
            }
            if (iCompSize > 0)
            {
                winRect.height += 25;
                winRect.height += (float)((int)iCompSize * 32);
            }
            if (this.ButtonArray.Count > 1)
            {
                winRect.height += 131 + (this.ButtonArray.Count - 2) * 54;
            }
            else
            {
                winRect.height += 76;
            }
            winRect.x = Screen.width * 3 / 4 - winRect.width / 2;
            winRect.y = Screen.height / 2 - winRect.height / 2;

            GUI.BeginGroup(winRect);
            {
                GUI.Label(new Rect(0, 0, 332, 50), "", GUI.skin.GetStyle("M_Top"));
                float fHeight = 50;

                if (iCompSize > 0)
                {
                    GUI.Label(new Rect(0, fHeight, 332, (float)((int)(20 + (int)32 * iCompSize + 5))), "", GUI.skin.GetStyle("mission_body"));
                    GUI.Label(new Rect(0, fHeight, 328, 20), TextManager.GetStr( "Active missions" ) + ":", GUI.skin.GetStyle("Sel_bar"));

                    fHeight += 20;
                    for (int i = 0; i < iCompSize; ++i)
                    {
                        MissionText ms = (MissionText)CompleteTaskList[i];
                        GUIStyle buttonStyle = GUI.skin.GetStyle("m_button");
                        bool decorate = ms.Mission != null && RepeatMissionStyle.Begin(buttonStyle, ms.Mission.m_iRepeatflag);
                        bool clicked = GUI.Button(new Rect(7, fHeight + 5 + (int)i * 32, (float)312, (float)27),
                                                  new GUIContent
                                                  (
                                                      RepeatMissionStyle.Decorate
                                                      (
                                                          " " + ms.MissionString,
                                                          ms.Mission != null ? ms.Mission.m_iRepeatflag : 0
                                                      ),
                                                      ms.MissionIcon
                                                  ),
                                                  buttonStyle
                                                  );
                        if (decorate)
                        {
                            RepeatMissionStyle.End();
                        }
                        if (clicked && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
                        {
                            SoundUtil.ButtonSound();
                            // The reward ID comes from a different column depending on the level
                            // expansion setting.
                            int reward = localized.LevelExpansion == eLevelExpansion.World + 1 ? ms.Mission.m_iKorSuccRewardID : ms.Mission.m_iSUReward;
                            // Missions with a reward open the journal on its reward page; others
                            // are completed directly, and bSendPacket blocks the GUI until the
                            // reply arrives.
                            if (reward > 0)
                            {
                                CnEvent evtW = new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close);
                                evtW[0] = ((int)WindowManagerElement.WindowType.Mission);
                                CnEvent.SendEvent(evtW);
                                CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), eJournalMode.eJM_Reward, ms.Mission, this.pTarget);
                            }
                            else
                            {
                                bSendPacket = true;
                                CnEvent ce = new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.CompleteTask);
                                ce[0] = ms.Mission.m_iHTaskID;
                                ce[1] = ms.Mission.m_iHTerminatorNPCID;
                                CnEvent.SendEvent(ce);
                            }
                        }
                    }
                    fHeight += (int)32 * iCompSize + 5;
                }
                if (iStartSize > 0)
                {
                    GUI.Label(new Rect(0, fHeight, 332, (float)((int)(20 + (int)32 * iStartSize + 5))), "", GUI.skin.GetStyle("mission_body"));
                    GUI.Label(new Rect(0, fHeight, 328, 20), TextManager.GetStr( "Available missions" ) + ":", GUI.skin.GetStyle("Sel_bar"));

                    fHeight += 20;


                    for (int i = 0; i < iStartSize; ++i)
                    {
                        MissionText ms = (MissionText)StartTaskList[i];
                        GUIStyle buttonStyle = GUI.skin.GetStyle("m_button");
                        bool decorate = ms.Mission != null && RepeatMissionStyle.Begin(buttonStyle, ms.Mission.m_iRepeatflag);
                        bool clicked = GUI.Button(new Rect(7, fHeight + 5 + (int)i * 32, (float)312, (float)27),
                                                  new GUIContent
                                                  (
                                                      RepeatMissionStyle.Decorate
                                                      (
                                                          " " + ms.MissionString,
                                                          ms.Mission != null ? ms.Mission.m_iRepeatflag : 0
                                                      ),
                                                      ms.MissionIcon
                                                  ),
                                                  buttonStyle
                                                  );
                        if (decorate)
                        {
                            RepeatMissionStyle.End();
                        }
                        if (clicked && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
                        {
                            SoundUtil.ButtonSound();
                            // Available missions open the journal in accept mode for this NPC.
                            CnEvent evtW = new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close);
                            evtW[0] = ((int)WindowManagerElement.WindowType.Mission);
                            CnEvent.SendEvent(evtW);
                            CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), eJournalMode.eJM_Allow, ms.Mission, this.pTarget);
                        }
                    }
                    fHeight += (int)32 * iStartSize + 5;
                }
                if (this.ButtonArray.Count > 1)
                {
                    // Each button beyond two adds a 54-high body strip above the bottom frame.
                    float mod = (this.ButtonArray.Count - 2) * 54;
                    if (mod > 0)
                    {
                        GUI.Label(new Rect(0, fHeight, 332, mod), "", GUI.skin.GetStyle("mission_body"));
                        fHeight += mod;
                    }
                    GUI.Label(new Rect(0, fHeight, 332, 131), "", GUI.skin.GetStyle("M_Bottom_Func"));
                }
                else
                {
                    GUI.Label(new Rect(0, fHeight, 332, 76), "", GUI.skin.GetStyle("M_Bottom"));
                }
            }
        }
        else
        {
            // Plain menu sizing: more than two buttons give (count + 1) × 57 in height, so 5
            // buttons give 342; two buttons use 171 and one uses the 114-high single window.
            if (this.ButtonArray.Count > 2)
            {
                float height = (ButtonArray.Count + 1) * 57;
                winRect = new Rect(0, 0, 242, height);
                winRect.x = Screen.width * 3 / 4 - 121;
                winRect.y = Screen.height / 2 - height / 2;

                GUI.BeginGroup(winRect, GUI.skin.GetStyle("multi_win"));
            }
            else if (this.ButtonArray.Count > 1)
            {
                winRect = new Rect(0, 0, 242, 171);
                winRect.x = Screen.width * 3 / 4 - 121;
                winRect.y = Screen.height / 2 - 85;
                GUI.BeginGroup(winRect, GUI.skin.GetStyle("multi_win"));
            }
            else
            {
                winRect = new Rect(0, 0, 242, 114);
                winRect.x = Screen.width * 3 / 4 - 121;
                winRect.y = Screen.height / 2 - 57;
                GUI.BeginGroup(winRect, GUI.skin.GetStyle("single_win"));
            }
        }
        {
            GUI.Label(new Rect(15, 10, winRect.width - 55, 40), this.strName);
            if (GUI.Button(new Rect(winRect.width - 36, 0.5f, 32, 32), "", GUI.skin.GetStyle("CloseButton")) && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
            {
                SoundUtil.ButtonSound();
                EndMode();
            }
            int offset = 0;
            foreach (IconString iconStr in this.ButtonArray)
            {
                Rect rctButton = new Rect(0, 0, 212, 48);
                rctButton.x = (winRect.width - 212) / 2;
                // Buttons stack upward from the bottom edge on a 54 pitch. Example: height 342
                // with 5 buttons puts the first at 342 − 270 − 10 = 62 and the last at 278.
                rctButton.y = winRect.height - this.ButtonArray.Count * 54 + offset * 54 - 10;

                offset++;

                if (GUI.Button(rctButton, new GUIContent(iconStr.IconName, pButtonTex[iconStr.IconIndex])) && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
                {
                    // Any service button moves the camera back; only Close runs the full EndMode.
                    if ( iconStr.IconIndex != ( int )ButtonType.Npc_Exit  )
                        StartCoroutine(this._enterModeEnd());
                    SoundUtil.ButtonSound();
                    switch (iconStr.IconIndex)
                    {

                        case ( int )ButtonType.Npc_Vendor:
                            if (bVendor == true)
                                StartVendor();
                            else
                            {
                                StartNanoMachine(this.iNpctype);
                            }
                            break;
                        case ( int )ButtonType.Npc_Bank:
                            StartBank();
                            break;
                        case ( int )ButtonType.Npc_Warp:
                            // Warp and dropship NPCs go through WarpOK; other types open the
                            // transport window.
                            if (this.iNpctype == (int)eNPCTYPE.eNT_WARP || this.iNpctype == (int)eNPCTYPE.eNT_WARP_DROPSHIP)
                            {
                                StartWarp();
                            }
                            else
                            {
                                StartTransport();
                            }
                            break;
                        // The race button starts or ends the race interaction, or registers a
                        // recall point, depending on the NPC type saved in InitMode.
                        case ( int )ButtonType.Npc_Ep:
                            if (this.iNpctype == (int)eNPCTYPE.eNT_RACE)
                            {
                                StartSECom();
                            }
                            else if (this.iNpctype == (int)eNPCTYPE.eNT_RACE_END)
                            {
                                StartEECom();
                            }
                            else if (this.iNpctype == (int)eNPCTYPE.eNT_ERAS_WARP)
                            {
                                this.StartRXCom();
                            }
                            break;
                        case ( int )ButtonType.Npc_Rank:
                            StartRank();
                            break;
                        case ( int )ButtonType.Npc_Guide:
                        case ( int )ButtonType.Npc_TimeMachine:
                            StartGuideChage(this.iNpctype, iconStr.IconIndex);
                            break;
                        case ( int )ButtonType.Npc_NanoTune:
                            StartNanoMachine(this.iNpctype);
                            break;
                        case ( int )ButtonType.Npc_Monkey:
                        case ( int )ButtonType.Npc_Scamp:
                            StartTransport();
                            break;
                        case ( int )ButtonType.Npc_Exit:
                            {
                                this.EndMode();
                                break;
                            }
                        case ( int )ButtonType.Npc_Combi:
                            {
                                StartCombi();
                                break;
                            }
                        case ( int )ButtonType.Npc_CombiRule:
                            {
                                StartCombiRule();
                                break;
                            }
                        case ( int )ButtonType.Npc_Enchant:
                            {
                                StartEnchant();
                                break;
                            }
                        case ( int )ButtonType.Npc_Rule:
                            SoundUtil.ButtonSound();
                            StartRule();
                            break;
                        case ( int )ButtonType.Max + 2: // break items
                            StartDisassemble();
                            break;
                    }
                }
            }
        }
        GUI.EndGroup();
    }


    /// <summary>
    /// StartCombi and StartCombiRule open the same combination machine window, differing only in
    /// the mode passed.
    /// </summary>
    void StartCombi()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.CombiMachine);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), (int)eCombiType.Combination);
    }

    void StartCombiRule()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.CombiMachine);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), (int)eCombiType.Rules);
    }

    /// <summary>
    /// Opens the enchant window with function number 0.
    /// </summary>
    void StartEnchant()
    {
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.Enchant);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, 0), 0);
    }

    void StartDisassemble()
    {
        // Reuses the enchant window but starts it through the disassemble init function.
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.WindowType.Close), (int)WindowManagerElement.WindowType.Enchant);
        CnEvent.SendEvent(new CnEvent((int)ManagerType.ManagerWindow, (int)WindowManagerElement.ElementType.Open, (int)cnEnchantMode.FuncType.InitDisassembleMode));//9 is Dissassemble
    }

	/// <summary>
	/// Builds the name shown in the report window; setting szReportPCName makes OnGUI draw that
	/// window from the next frame. Players whose name check is not 1 are shown as "Player" plus
	/// their unique ID. Without both components nothing changes.
	/// </summary>
	public void ReportPlayer()
	{
        cnAvatarStatus ass = (cnAvatarStatus)pTarget.GetComponent(typeof(cnAvatarStatus));
        Status stat = (Status)pTarget.GetComponent(typeof(Status));
		
		if( ass != null && stat != null)
		{			
			szReportPCName = (( ass.iNameCheck != 1 ) ? "Player" : ass.szFirstName);
			szReportPCName += " " +  (( ass.iNameCheck != 1 ) ? "" + stat.iUniqueID : ass.szLastName);
		}
	}

	/// <summary>
	/// Draws a dimmed full-screen backdrop and a report dialog styled from the chat component's
	/// input styles. The reason field is limited to 55 characters and filtered on each change.
	/// Submit with 4 or more characters sends a report chat command; shorter text shows a message
	/// asking for more detail. Cancel closes the mode, which clears the report fields.
	/// </summary>
	private void DoReportWindow(int WindowID)
	{
		object[] objInput = pGuiChat.GetInputGUIStyles();
		
		if(this.szReportNameField == null) this.szReportNameField = "";
				
                GUI.skin = (GUISkin)objInput[0];
		
		GUI.color = new Color(0.0f,0.0f,0.0f,0.75f);
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), (Texture)objInput[1]);
		GUI.color = new Color(1.0f,1.0f,1.0f, 1.0f);
			
				GUI.BeginGroup(new Rect(Screen.width/2 - 263, Screen.height/2 -82, 526, 164), (Texture)objInput[2]);

					GUI.Label(new Rect(176, 15, 173, 17), TextManager.GetStr("REPORT PLAYER - %s", this.szReportPCName), (GUIStyle)objInput[3]);
					GUI.Label(new Rect(118, 36, 288, 17), TextManager.GetStr("Please enter your reason for reporting this player:\nNOTE: FALSE REPORTS CAN AND WILL LEAD TO ACTION TAKEN ON YOUR ACCOUNT."), (GUIStyle)objInput[4]);
					
					GUI.SetNextControlName("reportname");
					Rect rctNameField = new Rect(75, 73, 378, 24);
					this.szReportNameField = GUI.TextField(rctNameField, this.szReportNameField, 55, (GUIStyle)objInput[4]);
            if (GUI.changed)
            {
                string szFilteredText = CoordUtil.StringSplit(this.szReportNameField, '\n');
                this.szReportNameField = szFilteredText;
            }
					//exit button
					if(GUI.Button(new Rect(40, 125, 152, 27), TextManager.GetStr("CANCEL"), "cancel"))
					{
						SoundUtil.Playsound("No_Button");
						this.EndMode();
					}
				
					if(GUI.Button(new Rect(335, 125, 152, 27), TextManager.GetStr("SUBMIT REPORT"), (GUIStyle)objInput[5]))
					{
						SoundUtil.Playsound("Yes_Button");
                        if (szReportNameField.Length >= 4)
                        {
                            sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE msg = new sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE();
                            // Double quotes in the reason become single quotes so they cannot end
                            // the quoted argument of the command.
                            msg.szFreeChat = TextManager.GetStr("/report \"%s\" \"%s\"", szReportPCName, szReportNameField.Replace("\"", "'"));

                            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE)), ( int )PacketType.PKTID_C2S.CL2FE_REQ_SEND_FREECHAT_MESSAGE, msg);
                            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, this.gameObject, "EndMode", "", "Your report has been received. Thanks for helping us make FusionFall a better place!");
                        }
                        else
                        {
                            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, this.gameObject, "EndMode", "", "You must provide a detailed reason for reporting this player.");
                        }
                    }
				
				GUI.EndGroup();
                // Keeps keyboard focus on the reason field every frame.
                GUI.FocusControl("reportname");
				
				//display back previous skin
                GUI.skin = pMenuSkin;
	}

    /// <summary>
    /// Returns false when there is no player object or no own-avatar status; otherwise reports the
    /// ring race flag.
    /// </summary>
    static bool IsOwnPlayerRacing()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        if (go == null)
        {
            return false;
        }

        cnOwnAvatarStatus cnAvatar = (cnOwnAvatarStatus)go.GetComponent(typeof(cnOwnAvatarStatus));
        if (cnAvatar == null)
        {
            return false;
        }

        bool bRingRace = cnAvatar.bRingRace;
        return bRingRace;
    }

    /// <summary>
    /// Runs only while player inspect is enabled. For a stall target the stall owner's ID is
    /// requested; otherwise the target's own ID. The request goes through the inspect GUI's
    /// handler, then the mode closes.
    /// </summary>
    public void InspectPlayer()
    {
        if(localized.playerInspect == ePlayerInspect.Enabled)
        {
            if(this.pTarget == null){
                return;
            }

            // Request Player Info
            var info = (Status)this.pTarget.GetComponent(typeof(Status));

            var storeInfo = StallManager.Get(info.iID);

            var playerId = storeInfo != null ? storeInfo.OwnerID : info.iID;
            
            var gui = GuiHelper.GetGUI<PlayerInspectGui>();

            gui.PlayerInspectGuiHandler.SendPlayerInfoRequest(playerId);

            EndMode();

        }
    }
}
