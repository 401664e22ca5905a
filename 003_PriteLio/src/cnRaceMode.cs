/*
 * Runs the race start and end screens for a player. Other code calls ReceiveEvent, which uses the
 * delegate table filled in Awake to pass the event to InitMode or ReceivePacket. InitMode stores
 * the mode type, the player's status and an optional NPC, then sends a race start, cancel or end
 * request to the server. Send(true) marks that request as pending, which blocks Escape and greys
 * out the non-start GUI until ReceivePacket handles the reply. The reply swaps the start and end
 * interface objects, copies race results into endScore and the player's status, and may close the
 * mode through EndMode, which restores the cursor lock that InitMode saved.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Class that controls interface in race/mission start mode.
/// </summary>
public class cnRaceMode : MonoBehaviour
{
    /// <summary>
    /// Awake gives the host GameObject this name, so changing the value renames the object in the
    /// scene.
    /// </summary>
    public static string OwnName = "RaceMode";

    /// <summary>
    /// Set in InitMode only when event slot 1 holds a live Transform. InitMode never clears it, so
    /// an earlier NPC stays in place when a later call passes none.
    /// </summary>
    private Status npcStatus; // Race/Mission start npc's status.

    #region Member Variables
    public GUISkin pMenuSkin = null;

    /// <summary>
    /// InitMode casts event slot 0 to this type and has branches for StartEcom, EndEcom and
    /// FailEcom. Of these, OnGUI draws a window only for EndEcom.
    /// </summary>
    public enum Type
    {
        StartEcom = 0,
        EndEcom = 1,
        FailEcom = 2,
        RankEcom = 3,
        Max = 4,
    }

    /// <summary>
    /// Holds the last race result taken from the END_SUCC reply. InitMode resets it to defaults
    /// before it sends an end request, so OnEndGUI shows default values until the reply arrives.
    /// </summary>
    class RaceScore
    {
        public int iEpRaceTime = 0;
        public int iEpRewardFusionMatter = 0;
        public int iEpRing = 0;
        public int iEpScore = 0;
        public int iEpRank = 0;
        public sItemBase rewarditem;
        public int iEpRewardCoin = 0;
    }

    public Type EcomType = Type.StartEcom;

    RaceScore endScore = new RaceScore(); // A variable that regards mission or race end.

    /// <summary>
    /// True from the moment StartRace or EndRace sends a request until ReceivePacket handles a race
    /// reply. While it is set, Update ignores Escape and OnGUI disables controls.
    /// </summary>
    bool bSend = false; // Sending data to server.
    /// <summary>
    /// Holds Screen.lockCursor as it was when InitMode ran, so EndMode can put it back after
    /// InitMode unlocks the cursor.
    /// </summary>
    bool bCursor = false;
    /// <summary>
    /// Set by an inventory-full packet and cleared whenever InitMode runs in EndEcom mode. While it
    /// is set, OnEndGUI shows a warning beside the reward item.
    /// </summary>
    bool bInvenFull = false; // Inventory full?
    #endregion

    #region Rect Variables
    /// <summary>
    /// These are group-relative positions. OnStartGUI centres the window rect on the screen and
    /// then draws the other rects inside that group.
    /// </summary>
    public Rect StartWindowRect = new Rect(0, 0, 800, 600);
    public Rect StartButton = new Rect(50, 560, 200, 30);
    public Rect RankingRect = new Rect(10, 10, 780, 500);

    /// <summary>
    /// The height of this rect also sets how tall the black bars are above and below the result
    /// window.
    /// </summary>
    public Rect EndWindowRect = new Rect(0, 0, 398, 434);
    public Rect ResultRect = new Rect(10, 10, 480, 240);
    public Rect OkButton = new Rect(300, 260, 100, 30);
    #endregion

    #region Graphic Variables
    public Texture BlackTextue;
    public Texture fmIcon; // Fusion matter icon.

    cnOwnAvatarStatus owstatus;

    GUIStyle backStyle; // End Result Back style.
    GUIStyle backStarStyle; // Stars style.
    GUIStyle StarStyle; // Stars style.
    GUIStyle font1Style; // Lable Font style.
    GUIStyle font2Style; // Lable Font style.
    GUIStyle font3Style; // Lable Font style.
    GUIStyle fontSmall; // number Font style.
    GUIStyle bar; // Item bar.

    /// <summary>
    /// The x value is the rightmost star. OnEndGUI places each further star 22 pixels to the left
    /// of the one before.
    /// </summary>
    public Rect starRect = new Rect(158, 14, 19, 17); // star Icon.
    public Rect perfectRect = new Rect(202, 14, 120, 20); // Perfect Icon.

    public Rect mybestRect = new Rect(205, 50, 100, 10);

    /// <summary>
    /// This is the label column. OnEndGUI draws the PODS and SCORE labels 20 and 50 pixels below
    /// this rect's y, and the best-record column uses the same offsets.
    /// </summary>
    public Rect timeRect = new Rect(20, 83, 62, 12);
    public Rect timeDataRect = new Rect(100, 78, 65, 16);
    public Rect timePoosRect = new Rect(100, 98, 65, 16);
    public Rect timeScoreRect = new Rect(100, 128, 80, 16);

    public Rect timebestRect = new Rect(210, 70, 62, 12);
    public Rect timebestDataRect = new Rect(295, 65, 65, 16);
    public Rect timebestPoosRect = new Rect(295, 85, 65, 16);
    public Rect timebestScoreRect = new Rect(295, 117, 80, 16);

    public Rect allRect = new Rect(224, 146, 135, 20);
    public Rect allDataRect = new Rect(224, 166, 135, 20);

    public Rect rewardRect = new Rect(10, 195, 80, 20);
    /// <summary>
    /// These rects describe the first reward row. Each later row is drawn 85 pixels lower.
    /// </summary>
    public Rect itemBarRect = new Rect(13, 216, 367, 76);
    public Rect itemRect = new Rect(20, 224, 62, 62);

    public Rect ependButRect = new Rect(230, 393, 154, 26);
    #endregion

    public delegate void ManagerFunc(CnEvent myEvent);

    public enum FuncType
    {
        InitMode = 0,
        ReceivePacket = 1,
        Max = 2
    }
    /// <summary>
    /// Indexed by FuncType, and its size of 2 matches FuncType.Max. Any ElementFuncNumber outside
    /// 0..1 makes the array index in ReceiveEvent throw.
    /// </summary>
    ManagerFunc[] arrayCallFunc = new ManagerFunc[2];

    void Awake()
    {
        transform.name = OwnName;

        // The table is filled in Awake so events can be dispatched even before Start has run.
        arrayCallFunc[(int)FuncType.InitMode] = new ManagerFunc(InitMode);
        arrayCallFunc[(int)FuncType.ReceivePacket] = new ManagerFunc(ReceivePacket);
    }

    // Start is called just before any of the Update methods is called the first time.
    void Start()
    {
        // Styles are looked up once here, so pMenuSkin must be assigned before Start runs.
        // OnEndGUI still looks up "font4" by name on every frame.
        backStyle = pMenuSkin.GetStyle("EndRaceBack");
        backStarStyle = pMenuSkin.GetStyle("StarBack");
        StarStyle = pMenuSkin.GetStyle("Star");

        font1Style = pMenuSkin.GetStyle("font1");
        font2Style = pMenuSkin.GetStyle("font2");
        font3Style = pMenuSkin.GetStyle("font3");
        fontSmall = pMenuSkin.GetStyle("SmallFont");

        bar = pMenuSkin.GetStyle("bar");
    }


    // Update is called every frame, if the MonoBehaviour is enabled.
    void Update()
    {
        // ESCAPE KEY (close race)
        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UI_Cancel))
        {

            // Escape is ignored while a request is pending or a system popup is open. The mode
            // closes only when the event comes back with iReturn set to 1.
            if (bSend == false)
            {
                if (!cnSystemMessageManager.IsSysPopUp())
                {
                    CnEvent DataEvent = new CnEvent(2, 24); // 24 : this num is priteLioManager number.
                    CnEvent.SendEvent(DataEvent);
                    if (DataEvent.iReturn == 1)
                    {
                        EndMode();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Entry point for incoming events. It calls InitMode or ReceivePacket, depending on
    /// myEvent.ElementFuncNumber.
    /// </summary>
    public void ReceiveEvent(CnEvent myEvent)
    {
        ((ManagerFunc)arrayCallFunc[myEvent.ElementFuncNumber])(myEvent);
    }

    #region Receive packet
    public void ReceivePacket(CnEvent myEvent)
    {
        // Slot 0 carries the socket packet. A null packet is ignored, so iReturn stays unchanged.
        csSocketData Recdata = (csSocketData)myEvent[0];
        if (Recdata == null)
            return;

        uint type = Recdata.GetPacketType();
        switch (type)
        {
            // Start and resume replies clear the pending flag and report iReturn 1. They also
            // replace the start interface object with the end one and close the mode.
            case (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_START_SUCC:
            case (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_RESUME_SUCC:
                Send(false);
                myEvent.iReturn = 1;

                SoundUtil.Playsound("RaceStart");

                DeleteStartECom();
                MakeEndECom();
                EndMode(); // Close EComMode.
                // Plays the NPC's start voice line only when an NPC is known and its mover has a
                // string table.
                if (npcStatus)
                {
                    NpcMoveController mover = npcStatus.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                    if (mover && mover.pStringTable != null)
                    {
                        AvatarUtil.CallVoicePlay(npcStatus.transform, mover.pStringTable.m_strComment2, eVoice.RaceStart);
                    }
                }
                break;

            case (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_END_SUCC:
                {
                    // The result is copied into endScore so OnEndGUI can draw it. The end
                    // interface object is then swapped back for the start one.
                    sP_FE2CL_REP_EP_RACE_END_SUCC c = Recdata.GetStructT<sP_FE2CL_REP_EP_RACE_END_SUCC>(0);
                    Send(false);
                    myEvent.iReturn = 1;

                    endScore.iEpRaceTime = c.iEPRaceTime;
                    endScore.iEpRewardFusionMatter = c.iEPRewardFM;
                    endScore.iEpRing = c.iEPRingCnt;
                    endScore.iEpScore = c.iEPScore;
                    endScore.iEpRank = c.iEPRank;
                    endScore.rewarditem = c.RewardItem.sItem;
                    endScore.iEpRewardCoin = c.iEPRewardCoin;

                    DeleteEndECom();
                    MakeStrtECom();

                    SoundUtil.Playsound("RaceFinish");

                    // Both warnings compare the stored values with the packet before they are
                    // overwritten, so each fires only on a change. The first fires when the level
                    // becomes 2 from any other value, and the second when the value drops from
                    // above 0 to 0.
                    if (owstatus.iFatigureLevel != c.iFatigue_Level && c.iFatigue_Level == 2)
                    {
                        priteLioNanocom.SendMessageBox(gameObject, 730, "Warning: your NanoCom is low on energy. You will begin to collect less Fusion Matter and fewer Taros. Take d break from playing to recharge your NanoCom.", 9);
                    }
                    if (owstatus.iFatigureValue > 0 && c.iFatigue == 0)
                    {
                        priteLioNanocom.SendMessageBox(gameObject, 730, "Warning: your NanoCom is about to lose its charge. You will no longer be able to collect Fusion Matter and Taros. Take abreak from playing to recharge your NanoCom.", 9);
                    }

                    // Moving these assignments above the warning checks would stop both warnings
                    // from ever firing.
                    owstatus.iFatigureLevel = c.iFatigue_Level;
                    owstatus.iFatigureValue = c.iFatigue;

                    owstatus.iFusionMatter = c.iFusionMatter;

                    // This check runs after the update, so the CHARGE_LOW condition fires on every
                    // race end while the level is 2, not just on the change.
                    if (owstatus.iFatigureLevel == 2)
                    {
                        // AUTO CONDITION SEND
                        cnFirstUseSysManager.CheckCondition((int)QUESTMISSION.CHARGE_LOW);
                    }

                    // Stores the best record from the packet. OnEndGUI shows it under "MY BEST
                    // RECORD".
                    owstatus.iEpTopRecord_Rank = c.iEPTopRank;
                    owstatus.iEpTopRecord_RingCount = c.iEPTopRingCount;
                    owstatus.iEpTopRecord_Score = c.iEPTopScore;
                    owstatus.iEpTopRecord_Time = c.iEPTopTime;

                    // An empty reward item is skipped.
                    if (c.RewardItem.eIL != (int)InvenLocationInfo.IL_NONE)
                    {
                        // Slot 1 is fixed at 0. The item is placed, and focus moved, only when the
                        // slot number is 0 or more. A negative slot still triggers the ITEM_PICK
                        // condition below.
                        CnEvent item = new CnEvent((int)InventoryManager.FuncType.SetItem, 16, 2);
                        item[0] = c.RewardItem.eIL;
                        item[1] = 0;
                        item[2] = c.RewardItem.iSlotNum;
                        item[3] = c.RewardItem.sItem;
                        if (c.RewardItem.iSlotNum >= 0)
                        {
                            CnEvent.SendEvent(item);
                            // 아이템이 들어오는 슬롯으로 포커스이동함.
                            item = new CnEvent((int)InventoryManager.FuncType.SetFocusMove, 2);
                            CnEvent.SendEvent(item);
                        }


                        // AUTO CONDITION SEND
                        cnFirstUseSysManager.CheckCondition((int)QUESTMISSION.ITEM_PICK);
                    }
                }
                break;

            // A failed end reply only clears the pending flag. The mode stays open and neither
            // interface object is swapped.
            case (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_END_FAIL:
                Send(false);
                myEvent.iReturn = 1;

                break;

            // Cancel and pause replies restore the start interface object and close the mode.
            case (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_CANCEL_SUCC:
            case (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_PAUSE_SUCC:
                Send(false);
                myEvent.iReturn = 1;

                DeleteEndECom();
                MakeStrtECom();

                EndMode(); // Close EComMode.

                break;

            case (uint)FF2CLPacket.P_FE2CL_PC_INVEN_FULL_MSG:
                sP_FE2CL_PC_INVEN_FULL_MSG invenFull = Recdata.GetStructT<sP_FE2CL_PC_INVEN_FULL_MSG>(0);

                // 인벤토리 주웠는데 풀일경우
                bInvenFull = true;

                break;

            default:
                // Exception handling or anything not defined section.
                break;
        }
    }
    #endregion

    private void DeleteEndECom()
    {
        // Each reply handler calls one Delete helper and one Make helper. The End pair sends 14 in
        // slot 0, the Start pair sends 13, and each Delete/Make pair differs only in its function
        // number (13 and 12).
        CnEvent.SendEvent(new CnEvent(4, 13) { [0] = 14 });
    }
    private void MakeEndECom()
    {
        CnEvent.SendEvent(new CnEvent(4, 12) { [0] = 14 });
    }
    private void DeleteStartECom()
    {
        CnEvent.SendEvent(new CnEvent(4, 13) { [0] = 13 });
    }
    private void MakeStrtECom()
    {
        CnEvent.SendEvent(new CnEvent(4, 12) { [0] = 13 });
    }

    // Initialize EcomMode class.
    private void InitMode(CnEvent myEvent)
    {
        // Slot 0 holds the mode Type and slot 1 an optional NPC Transform.
        Transform player = UserContainer.GetPlayer();

        // Cached here for ReceivePacket and OnEndGUI, so both depend on InitMode having run first.
        owstatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

        EcomType = (Type)myEvent[0];
        Send(false);

        // The cursor lock is saved before it is turned off at the end of this method, so EndMode
        // can restore it.
        bCursor = Screen.lockCursor;

        // Get NPC Status.
        if(myEvent[1] != null)
        {
            Transform npc = (Transform)myEvent[1];
            if (npc)
            {
                npcStatus = npc.GetComponent(typeof(Status)) as Status;
            }
        }

        // If the player is not racing, the mode closes at once and nothing is sent. The early
        // return also skips the cursor unlock below.
        if (EcomType == Type.EndEcom)
        {
            bInvenFull = false;
            // Check ring race mode.
            if(owstatus.bRingRace == false) // Not Racing.
            {
                EndMode();
                return;
            }
            else // Racing.
            {
                // Resets the previous result before the end request goes out, so old numbers are
                // not shown while the reply is pending.
                endScore = new RaceScore();
                EndRace();
            }
        }

        // Opens a system message box tagged "StartRace". No race packet is sent from this branch.
        if (EcomType == Type.FailEcom)
        {
            cnAvatarThirdPersonMove move = player.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
            cnSystemMessageManager.SendSystemMessageBox(gameObject, 159, "StartRace"); // Are you sure you want to quit the race?
        }

        // StartRace checks bRingRace itself and picks cancel or start, so both branches here make
        // the same call.
        if (EcomType == Type.StartEcom)
        {
            owstatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
            if (owstatus.bRingRace == true)
            {
                StartRace();
            }
            else
            {
                StartRace();
            }
        }


        // Reached for every mode type except the non-racing EndEcom case, which returned early.
        Screen.lockCursor = false;
    }

    // End EcomMode.
    private void EndMode()
    {
        // Set Return True To participate EcomMode.
        NpcIconMode.Instance().EndMode(false);

        // Restores the lock state that InitMode saved. If InitMode has not run, bCursor is still
        // false.
        Screen.lockCursor = bCursor;

        // Request end to GUIManager.
        CnEvent DataEvent = new CnEvent(2, 1);
        CnEvent.SendEvent(DataEvent);
    }

    void OnGUI()
    {
        // The scale is applied before any drawing, so every rect below is laid out in scaled
        // coordinates.
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        if (EcomType != Type.StartEcom)
        {
            // Controls are disabled while a popup is open or a request is pending, so ACCEPT
            // cannot be pressed then.
            if (cnSystemMessageManager.IsSysPopUp() || bSend == true)
            {
                GUI.enabled = false;
            }
            else
            {
                GUI.enabled = true;
            }

            // In Unity's immediate-mode GUI, a lower depth draws on top, so windows with a depth
            // below 12 cover this one.
            GUI.depth = 12;
            GUI.skin = pMenuSkin;

            if (EcomType == Type.StartEcom)
            {
                OnStartGUI();
            }
            else if (EcomType == Type.EndEcom)
            {
                OnEndGUI();
            }
        }
    }

    private void StartRace()
    {
        // Reads the player's status again rather than using the cached owstatus field.
        cnOwnAvatarStatus owstatus = (cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus));
        // If the player is already racing, this sends a cancel instead of a start.
        if (owstatus.bRingRace)
        {
            sP_CL2FE_REQ_EP_RACE_CANCEL pPacket = new sP_CL2FE_REQ_EP_RACE_CANCEL();
            // When no NPC is known, 0 is sent as the ID.
            if (npcStatus)
            {
                pPacket.iStartEcomID = npcStatus.iID;
            }
            else
            {
                pPacket.iStartEcomID = 0;
            }

            CnEvent.SendPacket(
                System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_EP_RACE_CANCEL)), 
                (uint)CL2FFPacket.P_CL2FE_REQ_EP_RACE_CANCEL, 
                pPacket);
        }
        else
        {
            // The start request uses a fixed race mode of 1 and ticket slot 0. It reads
            // npcStatus.iID without a null check, so an NPC must have been set.
            sP_CL2FE_REQ_EP_RACE_START pPacket = new sP_CL2FE_REQ_EP_RACE_START();
            pPacket.iEPRaceMode = 1;
            pPacket.iEPTicketItemSlotNum = 0;
            pPacket.iStartEcomID = npcStatus.iID;

            CnEvent.SendPacket(
                System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_EP_RACE_START)), 
                (uint)CL2FFPacket.P_CL2FE_REQ_EP_RACE_START, 
                pPacket);
        }

        // The pending flag is set only after the packet is sent. It stays set until ReceivePacket
        // handles a reply.
        Send(true);
    }

    private void EndRace()
    {
        // Unlike StartRace, this sets the pending flag before sending. Either way, only a reply
        // clears it.
        Send(true);

        sP_CL2FE_REQ_EP_RACE_END pPacket = new sP_CL2FE_REQ_EP_RACE_END();

        // Needs npcStatus to be set, because there is no fallback ID here.
        pPacket.iEndEcomID = npcStatus.iID;
        pPacket.iEPTicketItemSlotNum = 0;

        CnEvent.SendPacket(
            System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_EP_RACE_END)), 
            (uint)CL2FFPacket.P_CL2FE_REQ_EP_RACE_END, 
            pPacket);
    }

    private void OnStartGUI()
    {
        // Centres the window, then draws a close button 40 pixels from the group's right edge and
        // 10 from its top.
        Rect rect = StartWindowRect;
        rect.x = (Screen.width - rect.width) / 2;
        rect.y = (Screen.height - rect.height) / 2;
        GUI.BeginGroup(rect);

        GUI.Box(StartWindowRect, "");

        rect = StartWindowRect;
        rect.x = rect.width - 40;
        rect.width = 30;
        rect.height = 30;
        rect.y = 10;
        if (GUI.Button(rect, "X"))
        {
            SoundUtil.ButtonSound();
            EndMode();
        }

        GUI.BeginGroup(RankingRect);
        GUI.Label(new Rect(0, 0, 700, 20), TextManager.GetStr("Rank"));
        GUI.EndGroup();

        if (GUI.Button(StartButton, TextManager.GetStr("Start")))
        {
            StartRace();
        }

        GUI.EndGroup();
    }

    private void OnEndGUI()
    {
        // Black bars above and below the window are each (screen height − window height) / 2 tall.
        // For example, (1080 − 434) / 2 = 323 pixels.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, (Screen.height - EndWindowRect.height) / 2), BlackTextue);
        GUI.DrawTexture(new Rect(0, Screen.height - (Screen.height - EndWindowRect.height) / 2, Screen.width, (Screen.height - EndWindowRect.height) / 2), BlackTextue);

        Rect rect = EndWindowRect;


        // The window's top edge is centred the same way, using (Screen.height − height) / 2.
        float centerX = Screen.width / 2f;
        // Centers the result window on the screen. OnGUI scales the GUI about the screen centre,
        // so centerX - width/2 stays centred at any UI scale.
        rect.x = centerX - EndWindowRect.width / 2f;
        rect.y = (Screen.height - rect.height) / 2;

        GUI.BeginGroup(rect, backStyle);

        Color tempColor = GUI.color;

        // The instance table is requested on every frame. Slot 0 sends the table type in and
        // brings the table back.
        CnEvent DataEvent = new CnEvent(1, 0) { [0] = (int)TableData.RDB_TYPE.ST_Instance };
        CnEvent.SendEvent(DataEvent);

        InstanceTableScript dataInstance = (InstanceTableScript)DataEvent[0];

        // Stars and the grade word are drawn only when the instance table has an entry for the
        // player's current iEp_ID.
        if (dataInstance.m_pInstanceData[owstatus.iEp_ID] != null)
        {
            // Rank 1 gives 5 stars and "Genius!". Rank 5 gives 1 star and "Bleh!". Ranks outside
            // 1..5 show no grade word.
            int alliGrade = 6 - endScore.iEpRank;

            // Five empty star backgrounds are drawn first, and the filled stars are drawn over
            // them.
            for (int i = 0; i < 5; i++)
            {
                GUI.Label(new Rect(starRect.x - i * (22), starRect.y, starRect.width, starRect.height), "", backStarStyle);
            }
            for (int i = 0; i < alliGrade; i++)
            {
                GUI.Label(new Rect(starRect.x - i * (22), starRect.y, starRect.width, starRect.height), "", StarStyle);
            }

            GUI.color = new Color(204.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
            if (alliGrade == 5)
            {
                GUI.Label(perfectRect, TextManager.GetStr("Genius") + "!", font3Style);
            }
            if (alliGrade == 4)
            {
                GUI.Label(perfectRect, TextManager.GetStr("Awesome") + "!", font3Style);
            }
            if (alliGrade == 3)
            {
                GUI.Label(perfectRect, TextManager.GetStr("Good"), font3Style);
            }
            if (alliGrade == 2)
            {
                GUI.Label(perfectRect, TextManager.GetStr("Not Bad"), font3Style);
            }
            if (alliGrade == 1)
            {
                GUI.Label(perfectRect, TextManager.GetStr("Bleh") + "!", font3Style);
            }
        }


        GUI.color = new Color(204.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);

        GUI.Label(timeRect, TextManager.GetStr("TIME"), font1Style);
        GUI.Label(new Rect(timeRect.x, timeRect.y + 20, timeRect.width, timeRect.height), TextManager.GetStr("PODS"), font1Style);
        GUI.Label(new Rect(timeRect.x, timeRect.y + 50, timeRect.width, timeRect.height), TextManager.GetStr("SCORE"), font1Style);

        GUI.color = new Color(1.0f, 1.0f, 0.0f);

        // Seconds are shown as h:mm:ss without wrapping the hours. For example, 3725 becomes
        // 1:02:05.
        int hour = endScore.iEpRaceTime / 3600;
        int sec = endScore.iEpRaceTime % 60;
        int min = endScore.iEpRaceTime / 60 % 60;
        string timestr = hour.ToString("0") + ":" + min.ToString("00") + ":" + sec.ToString("00");
        GUI.Label(timeDataRect, timestr, fontSmall);
        GUI.Label(timePoosRect, endScore.iEpRing.ToString(), fontSmall);
        // The "N" format adds group separators and two decimal places, so 12345 reads 12,345.00
        // with English-style separators.
        timestr = String.Format(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, "{0:N}", endScore.iEpScore);
        GUI.Label(timeScoreRect, timestr, fontSmall);


        GUI.color = new Color(0.0f, 51.0f / 255.0f, 102.0f / 255.0f);
        GUI.Label(mybestRect, TextManager.GetStr("MY BEST RECORD"), pMenuSkin.GetStyle("font4"));

        GUI.color = new Color(0.0f, 204.0f / 255.0f, 1.0f);
        GUI.Label(timebestRect, TextManager.GetStr("TIME"), font1Style);
        GUI.Label(new Rect(timebestRect.x, timebestRect.y + 20, timebestRect.width, timebestRect.height), TextManager.GetStr("PODS"), font1Style);
        GUI.Label(new Rect(timebestRect.x, timebestRect.y + 50, timebestRect.width, timebestRect.height), TextManager.GetStr("SCORE"), font1Style);

        GUI.color = new Color(204.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);

        // The stored best record uses the same time and score formatting as the current result.
        hour = owstatus.iEpTopRecord_Time / 3600;
        sec = owstatus.iEpTopRecord_Time % 60;
        min = owstatus.iEpTopRecord_Time / 60 % 60;
        timestr = hour.ToString("0") + ":" + min.ToString("00") + ":" + sec.ToString("00");
        GUI.Label(timebestDataRect, timestr, fontSmall);
        GUI.Label(timebestPoosRect, owstatus.iEpTopRecord_RingCount.ToString(), fontSmall);
        timestr = String.Format(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, "{0:N}", owstatus.iEpTopRecord_Score);
        GUI.Label(timebestScoreRect, timestr, fontSmall);


        GUI.color = new Color(0.0f, 51.0f / 255.0f, 102.0f / 255.0f);
        GUI.Label(rewardRect, TextManager.GetStr("REWARD") + ":", font3Style);


        // Row index for the reward area. When a reward item is shown it takes row 0, which pushes
        // the fusion matter row down 85 pixels to row 1.
        int i2 = 0;

        GUI.color = Color.white;

        GUI.color = new Color(204.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
        // An item row is drawn only when the reward item's ID is positive.
        if (endScore.rewarditem.iID > 0)
        {
            cnItemDisplayInfo item = new cnItemDisplayInfo();
            item.SetData((int)endScore.rewarditem.iType, endScore.rewarditem.iID, (int)endScore.rewarditem.iOpt);

            GUI.Label(new Rect(itemBarRect.x, itemBarRect.y + i2 * 85, itemBarRect.width, itemBarRect.height), "", bar);
            GUI.Label(new Rect(itemRect.x, itemRect.y + i2 * 85, itemRect.width, itemRect.height), item.Icon);
            GUI.Label(new Rect(itemRect.x + 80, itemRect.y + i2 * 85, 200, 20), item.Name, font3Style);

            GUI.color = Color.yellow;

            // The level is shown only for item types whose value is below QUEST.
            if (endScore.rewarditem.iType < (int)ItemBase.ITEMTYPE.QUEST)
            {
                GUI.Label(new Rect(itemRect.x + 80, itemRect.y + i2 * 85, 200, 20), TextManager.GetStr("LEVEL") + " " + item.iLevel.ToString(), font3Style);
            }

            // The coin count goes on a second line, 20 pixels below the item name.
            if (endScore.iEpRewardCoin > 0)
            {
                GUI.Label(new Rect(itemRect.x + 80, itemRect.y + i2 * 85 + 20, 200, 20), "x " + endScore.iEpRewardCoin.ToString(), font3Style);
            }

            if (bInvenFull)
            {
                GUI.color = Color.red;

                // The warning is drawn at a fixed offset inside the first row, not at a position
                // based on the row index.
                GUI.Label(new Rect(itemRect.x + 100, itemRect.y + 30, itemRect.width - 100, 20), TextManager.GetStr("INVENTORY FULL") + "!");
            }
            i2++;
        }

        GUI.color = new Color(204.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);

        GUI.Label(new Rect(itemBarRect.x, itemBarRect.y + i2 * 85, itemBarRect.width, itemBarRect.height), "", bar);
        GUI.Label(new Rect(itemRect.x, itemRect.y + i2 * 85, itemRect.width, itemRect.height), fmIcon);
        // Puts the fusion matter amount on one line and its label on the next.
        timestr = String.Format(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, "{0:N}\n" + TextManager.GetStr("FUSION MATTER"), endScore.iEpRewardFusionMatter);
        GUI.Label(new Rect(itemRect.x + 80, itemRect.y + i2 * 85, 200, 40), timestr, font3Style);

        GUI.color = tempColor;


        // ACCEPT closes the mode and restores the saved cursor lock.
        if (GUI.Button(ependButRect, TextManager.GetStr("ACCEPT")))//"ACCEPT"
        {
            SoundUtil.ButtonSound();
            EndMode();
        }
        GUI.EndGroup();
    }

    private void OnFailGUI()
    {
        // Draws a centred fail window. Its OK button calls StartRace, which sends either a start
        // or a cancel depending on bRingRace.
        Rect rect = EndWindowRect;
        rect.x = (Screen.width - rect.width) / 2;
        rect.y = (Screen.height - rect.height) / 2;
        GUI.BeginGroup(rect);

        rect = EndWindowRect;
        rect.x = rect.width - 40;
        rect.width = 30;
        rect.height = 30;
        rect.y = 10;
        GUI.Box(EndWindowRect, "");

        GUI.BeginGroup(ResultRect);

        GUI.Label(new Rect(0, 0, 700, 20), TextManager.GetStr("Race Fail"));
        GUI.Label(new Rect(0, 30, 350, 10), TextManager.GetStr("press [OK] and restart race."));
        GUI.EndGroup();


        if (GUI.Button(OkButton, TextManager.GetStr("OK")))
        {
            SoundUtil.ButtonSound();
            StartRace();
        }

        GUI.EndGroup();
    }

    private void Send(bool send)
    {
        // The only place that writes bSend, so every change to the pending state goes through
        // here.
        bSend = send;
    }
}
