/*
 * Runs the main in-game session. It owns the HUD object, receives game events through a table of
 * handlers indexed by FuncType, and routes server packets, avatar creation, menu visibility and
 * quit requests to HUD components and other managers. Awake fills the handler table and caches the
 * HUD components, so ReceiveEvent must not be called before it. ReceiveCreatePlayer stores the
 * player transform and its Status components, which Update, OnGUI, the quit handlers and
 * CheckUpsell then read. Update drives the fusion saber blade on the L key, and OnGUI draws a
 * matching help label; both walk the same chain from avatar to blade transform.
 */
using UnityEngine;
using PriteLio.PlayerInspectGui;
using Helpers;
using System.Collections;
using System.Runtime.InteropServices;

public class cnMainGame : MonoBehaviour
{
    /// <summary>
    /// Each member except Max is an index into arrayCallFunc, and Max is that array's length. A new
    /// member therefore needs a handler assigned in Awake and must sit before Max.
    /// </summary>
    public enum FuncType
    {
        HideMenu,
        ShowMenu,
        InputEnable,
        SetWayPoint,
        CreatePlayer,
        ReceivePacket,
        NewMapName,
        MobInfo,
        MiniMapViewMob,
        MiniMapViewShiny,
        MiniMapViewWaypt,
        SendToTutorialEvent,
        SendToTutorialPacket,
        InitTutorial,
        RewardItem,
        RewardFM,
        UpdateSkillBuffIcon,
        UpdateSkillCashBuffIcon,
        UpdateSkillBuffIconForNPC,
        SetNewMail,
        HideMainMenu,
        ShinyPickupSucc,
        QuestItemDisplay,
        ForceShowNanoMenu,
        ToQuitLogOut,
        ToCharacter,
        ToQuit,
        TaskEnd,
        NanoWheelGumBallUpdate,
        NanoWheelUpdate,
        UpsellCall,
        ToTimeOutQuit,
        ToDuplicateOut,
        Max
    }

    /// <summary>
    /// Set in Awake and returned by Instance(). It stays null until some copy of this component has
    /// run Awake.
    /// </summary>
    private static cnMainGame instance;

    /// <summary>
    /// Starts as a prefab reference set in the inspector. Awake replaces it with the scene object
    /// of the same name, or with a new instance if none exists.
    /// </summary>
    public GameObject HUD;
    cnNanoWheel nanowheel;

    cntutorialscript tutorial;
    GameObject pGManager;

    /// <summary>
    /// Cleared by HideMenu and set by ShowMenu or ShowMouseCursor. Update changes the cursor lock,
    /// and reacts to the saber key, only while it is true.
    /// </summary>
    public bool bInputEnable = true;
    /// <summary>
    /// True while the nano menu is open. While it is set, ShowMenu does not turn avatar input back
    /// on.
    /// </summary>
    public bool bMenuMode;
    /// <summary>
    /// Counter for keeping the HUD hidden until Return is pressed. HideMainMenu sets it to 1, and
    /// Update advances it each time Return is released.
    /// </summary>
    private int iHideMainMenu = 0;
    PriteLioMonster_info mobinfo;
    PriteLioCharacter_info char_info;

    /// <summary>
    /// Awake renames the game object to this value.
    /// </summary>
    public static string OwnName = "MainGame";
    /// <summary>
    /// Player transform assigned by ReceiveCreatePlayer. It is null until then, which keeps the
    /// saber code in Update and OnGUI idle.
    /// </summary>
    Transform myuser;

    public delegate void ManagerFunc(CnEvent myevent);
    /// <summary>
    /// One delegate slot per FuncType member, filled in Awake. ReceiveEvent calls the slot named by
    /// the event's ElementFuncNumber.
    /// </summary>
    ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
    /// <summary>
    /// Status of the player. The exit packets read its ID and CheckUpsell reads its level.
    /// ReceiveCreatePlayer sets it and SetAvatarInputEnable refreshes it.
    /// </summary>
    Status myStatus;
    cnOwnAvatarStatus myowstatus;
    PriteLioChat chat_ui;

    /// <summary>
    /// Taken from this object in Awake. Reward, quest item and map name displays all go through it.
    /// </summary>
    public cnDisplayMapName mapName;

    void Awake()
    {
        instance = this;

        name = OwnName;

        // Looks for a scene object already named like the HUD prefab, so a second Awake reuses it.
        // The prefab is instantiated only when no such object exists.
        GameObject HUDObject = GameObject.Find(HUD.name);
        if (HUDObject == null)
            HUDObject = Instantiate(HUD) as GameObject;
        HUD = HUDObject;
        HUD.transform.parent = transform;
        mapName = GetComponent(typeof(cnDisplayMapName)) as cnDisplayMapName;

        // These lookups run on the resolved HUD object, so they must come after the reassignment
        // above. A missing component leaves its field null.
        mobinfo = HUD.GetComponent(typeof(PriteLioMonster_info)) as PriteLioMonster_info;
        nanowheel = HUD.GetComponent(typeof(cnNanoWheel)) as cnNanoWheel;
        chat_ui = HUD.GetComponent(typeof(PriteLioChat)) as PriteLioChat;
        char_info = HUD.GetComponent(typeof(PriteLioCharacter_info)) as PriteLioCharacter_info;

        tutorial = GetComponent(typeof(cntutorialscript)) as cntutorialscript;

        // Each FuncType member from HideMenu to ToDuplicateOut gets exactly one handler here. A
        // slot left unassigned would hold null, and invoking a null delegate throws.
        arrayCallFunc[(int)FuncType.HideMenu] = new ManagerFunc(HideMenu);
        arrayCallFunc[(int)FuncType.ShowMenu] = new ManagerFunc(ShowMenu);
        arrayCallFunc[(int)FuncType.InputEnable] = new ManagerFunc(ReceiveInputEnable);
        arrayCallFunc[(int)FuncType.SetWayPoint] = new ManagerFunc(ReceiveWayPoint);
        arrayCallFunc[(int)FuncType.CreatePlayer] = new ManagerFunc(ReceiveCreatePlayer);
        arrayCallFunc[(int)FuncType.ReceivePacket] = new ManagerFunc(ReceivePacket);
        arrayCallFunc[(int)FuncType.NewMapName] = new ManagerFunc(ReceiveNewMapName);
        arrayCallFunc[(int)FuncType.MobInfo] = new ManagerFunc(ReceiveMobInfo);
        arrayCallFunc[(int)FuncType.MiniMapViewMob] = new ManagerFunc(ReceiveMinimapMob);
        arrayCallFunc[(int)FuncType.MiniMapViewShiny] = new ManagerFunc(ReceiveMinimapShiny);
        arrayCallFunc[(int)FuncType.MiniMapViewWaypt] = new ManagerFunc(ReceiveMinimapWayPoint);
        arrayCallFunc[(int)FuncType.SendToTutorialEvent] = new ManagerFunc(ReceiveSendToTutorial);
        arrayCallFunc[(int)FuncType.SendToTutorialPacket] = new ManagerFunc(ReceiveSendToTutorialPacket);
        arrayCallFunc[(int)FuncType.InitTutorial] = new ManagerFunc(ReceiveInitTutorial);
        arrayCallFunc[(int)FuncType.RewardItem] = new ManagerFunc(ReceiveRewardItem);
        arrayCallFunc[(int)FuncType.RewardFM] = new ManagerFunc(ReceiveRewardFM);
        arrayCallFunc[(int)FuncType.UpdateSkillBuffIcon] = new ManagerFunc(ReceiveUpdateSkillBuff);
        arrayCallFunc[(int)FuncType.UpdateSkillCashBuffIcon] = new ManagerFunc(ReceiveUpdateSkillCashBuff);
        arrayCallFunc[(int)FuncType.UpdateSkillBuffIconForNPC] = new ManagerFunc(ReceiveUpdateSkillBuffForNPC);
        arrayCallFunc[(int)FuncType.SetNewMail] = new ManagerFunc(ReceiveNewMail);
        arrayCallFunc[(int)FuncType.HideMainMenu] = new ManagerFunc(HideMainMenu);
        arrayCallFunc[(int)FuncType.ShinyPickupSucc] = new ManagerFunc(ReceiveShiny);
        arrayCallFunc[(int)FuncType.QuestItemDisplay] = new ManagerFunc(ReceiveQuestItem);
        arrayCallFunc[(int)FuncType.ForceShowNanoMenu] = new ManagerFunc(ReceiveForceShowNanoMenu);
        arrayCallFunc[(int)FuncType.ToQuitLogOut] = new ManagerFunc(ReceiveToQuitLogOut);
        arrayCallFunc[(int)FuncType.ToCharacter] = new ManagerFunc(ReceiveToCharacter);
        arrayCallFunc[(int)FuncType.ToQuit] = new ManagerFunc(ReceiveToQuit);
        arrayCallFunc[(int)FuncType.TaskEnd] = new ManagerFunc(ReceiveTaskEnd);
        arrayCallFunc[(int)FuncType.NanoWheelGumBallUpdate] = new ManagerFunc(ReceiveNanoWheelGumBallUpdate);
        arrayCallFunc[(int)FuncType.NanoWheelUpdate] = new ManagerFunc(ReceiveNanoWheelUpdate);
        // UpsellCall maps to the public CheckUpsell, which Update also calls directly with a null
        // event.
        arrayCallFunc[(int)FuncType.UpsellCall] = new ManagerFunc(CheckUpsell);
        arrayCallFunc[(int)FuncType.ToTimeOutQuit] = new ManagerFunc(ReceiveToTimeOutQuit);
        arrayCallFunc[(int)FuncType.ToDuplicateOut] = new ManagerFunc(ReceiveToDuplicateOut);


    }
    /// <summary>
    /// Returns the copy whose Awake ran last, or null if none has run yet.
    /// </summary>
    public static cnMainGame Instance()
    {
        return instance;
    }

    /// <summary>
    /// ProvidenceClient draws first. GUI state is then reset to enabled, white and depth 10 before
    /// the saber label below.
    /// </summary>
    private void OnGUI()
    {
        ProvidenceClient.Draw();

        GUI.enabled = true;
        GUI.depth = 10;
        GUI.color = Color.white;

        GUI.enabled = true;
        GUI.color = Color.white;

        GUI.enabled = true;
        GUI.color = Color.white;

        GUI.depth = 10;

        GUI.enabled = true;
        GUI.color = Color.white;

        // Follows the same lookup chain as the saber code in Update: avatar status, skin combiner,
        // a held weapon whose name contains sword_fusionsaber, its animation, the deploy clip,
        // then the blade transform. Each missing link after the weapon-name check shows its own
        // message in the same screen spot.
        if (myuser != null)
        {
            cnAvatarStatus avatarStatus = (cnAvatarStatus)myuser.GetComponent("cnAvatarStatus");

            if (avatarStatus != null)
            {
                ActorSkinCombiner actorSkinCombiner = avatarStatus.actorSkin;
                if (actorSkinCombiner != null)
                {
                    GameObject Weapon = actorSkinCombiner.GetObject(ActorSkinCombiner.AttachName.Weapon);

                    if (Weapon != null && Weapon.name.IndexOf("sword_fusionsaber") >= 0)
                    {
                        Animation anim = Weapon.animation;

                        if (anim != null)
                        {
                            AnimationState sword_deploy = anim["FusionSaber_BladeDeploy"];

                            if (sword_deploy != null)
                            {
                                Transform blade = Weapon.transform.Find("FusionSaber_Model/Blade_Control");

                                if (blade != null)
                                {
                                    string helpLabel;

                                    // The base text follows the blade scale. Above half height the
                                    // blade counts as out, so with scale 1.0 the label offers to
                                    // retract it.
                                    if (blade.localScale.y > 0.5f)
                                        helpLabel = "Press L to retract Saber";
                                    else
                                        helpLabel = "Press L to activate Saber";

                                    // Overrides are checked in order. An input block wins over
                                    // layer 17 (the value Update writes while L is held), which
                                    // wins over the motion direction. A stopped blade with free
                                    // input keeps the base text.
                                    if (!bInputEnable)
                                        helpLabel = "Saber input blocked: main input";
                                    else if (PriteLioChat.IsInputEnabled())
                                        helpLabel = "Saber input blocked: chat";
                                    else if (Cached.AnyInputActive)
                                        helpLabel = "Saber input blocked: text field";
                                    else if (sword_deploy.layer == 17)
                                        helpLabel = "L detected - release to rearm";
                                    else if (sword_deploy.speed > 0.0f)
                                        helpLabel = "Saber deploying...";
                                    else if (sword_deploy.speed < 0.0f)
                                        helpLabel = "Saber retracting...";

                                    // The label is 190 pixels wide and centered. On a
                                    // 1024-pixel-wide screen its left edge is (1024 - 190) * 0.5 =
                                    // 417, and it sits 72 pixels above the bottom. Depth is
                                    // lowered only for this call and then set back to 10.
                                    GUI.depth = 0;
                                    GUI.color = Color.white;
                                    GUI.Label(new Rect((Screen.width - 190) * 0.5f, Screen.height - 72, 190, 24), helpLabel);
                                    GUI.depth = 10;
                                }
                                else
                                {
                                    GUI.depth = 0;
                                    GUI.color = Color.white;
                                    GUI.Label(new Rect((Screen.width - 190) * 0.5f, Screen.height - 72, 190, 24), "Saber blade control missing");
                                    GUI.depth = 10;
                                }
                            }
                            else
                            {
                                GUI.depth = 0;
                                GUI.color = Color.white;
                                GUI.Label(new Rect((Screen.width - 190) * 0.5f, Screen.height - 72, 190, 24), "Saber animation clip missing");
                                GUI.depth = 10;
                            }
                        }
                        else
                        {
                            GUI.depth = 0;
                            GUI.color = Color.white;
                            GUI.Label(new Rect((Screen.width - 190) * 0.5f, Screen.height - 72, 190, 24), "Saber animation component missing");
                            GUI.depth = 10;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Forwards to the nano com component on the HUD. The event payload is not read.
    /// </summary>
    void ReceiveTaskEnd(CnEvent myevent)
    {
        (HUD.GetComponent(typeof(priteLioNanocom)) as priteLioNanocom).ReceiveTaskEnd();
    }

    void ReceiveRewardItem(CnEvent myevent)
    {
        // With no payload, the display shows RewardFull instead of an item. Otherwise payload 0
        // must be an sItemReward.
        if (myevent.GetCount() > 0)
        {
            sItemReward reward = (sItemReward)myevent[0];
            mapName.RewardItem(reward);
        }
        else
        {
            mapName.RewardFull();
        }
    }

    void ReceiveQuestItem(CnEvent myevent)
    {
        // The payload holds the ground, item and target numbers in that order. They are passed on
        // unchanged.
        int groundNum = (int)myevent[0];
        int itemNum = (int)myevent[1];
        int targetNum = (int)myevent[2];
        mapName.QuestItem(groundNum, itemNum, targetNum);
    }

    void ReceiveShiny(CnEvent myevent)
    {
        // Looks up cnDisplayMapName on this object again instead of using mapName. Both come from
        // the same object.
        sP_FE2CL_REP_SHINY_PICKUP_SUCC shinypickupsucc = (sP_FE2CL_REP_SHINY_PICKUP_SUCC)myevent[0];
        (GetComponent(typeof(cnDisplayMapName)) as cnDisplayMapName).ShinyIcon(shinypickupsucc);
    }

    void ReceiveRewardFM(CnEvent myevent)
    {
        sP_FE2CL_REP_REWARD_ITEM reward = (sP_FE2CL_REP_REWARD_ITEM)myevent[0];
        mapName.RewardFM(reward);
    }

    /// <summary>
    /// Starts the tutorial with the whole event, then resets the buddy system manager's
    /// m_iBuddyListNum to zero.
    /// </summary>
    void ReceiveInitTutorial(CnEvent myevent)
    {
        (GetComponent(typeof(cntutorialscript)) as cntutorialscript).InitTutorial(myevent);
        (GlobalManager.GetManager(GlobalManager.ScriptType.BuddySystemManager).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager).m_iBuddyListNum = 0;
    }

    void ReceiveSendToTutorial(CnEvent myevent)
    {
        // Tutorial events are dropped unless the static bTutorial flag is set.
        if (cntutorialscript.bTutorial)
        {
            (GetComponent(typeof(cntutorialscript)) as cntutorialscript).RecieveEvent(myevent);
        }
    }

    void ReceiveSendToTutorialPacket(CnEvent myevent)
    {
        if (cntutorialscript.bTutorial)
        {
            (GetComponent(typeof(cntutorialscript)) as cntutorialscript).ReceiveProcessPacket(myevent);
        }
    }

    void ReceiveNewMail(CnEvent myevent)
    {
        // A missing payload counts as zero unread mails. Negative counts are ignored entirely.
        int current = (myevent.GetCount() > 0) ? (int)myevent[0] : 0;
        if (current < 0)
        {
            return;
        }
        // The unread count is pushed even when it is zero. The sound and SetNewMail happen only
        // for a positive count; for example, 3 plays the sound and sends 3 to both messages.
        HUD.SendMessage("SetUnreadMailCount", current);
        if (current > 0)
        {
            SoundUtil.Playsound("Email_Arrived");
            HUD.SendMessage("SetNewMail", current);
        }
    }
    /// <summary>
    /// Turns off main input and every Behaviour on the HUD object, then tells the camera and the
    /// player to stop taking input.
    /// </summary>
    void HideMenu(CnEvent myevent)
    {
        bInputEnable = false;
        Component[] p = HUD.GetComponents(typeof(Behaviour));

        foreach (Behaviour c in p)
        {
            c.enabled = false;
        }

        SetAvatarInputEnable(false);
    }

    /// <summary>
    /// Re-enables every HUD Behaviour. Avatar input comes back only when the nano menu is closed,
    /// because the menu keeps it off.
    /// </summary>
    void ShowMenu(CnEvent myevent)
    {
        bInputEnable = true;
        Component[] p = HUD.GetComponents(typeof(Behaviour));

        foreach (Behaviour c in p)
        {
            c.enabled = true;
        }

        if (!bMenuMode)
        {
            SetAvatarInputEnable(true);
        }
    }

    /// <summary>
    /// Hides the HUD like HideMenu but leaves bInputEnable and avatar input untouched. Update shows
    /// the HUD again after Return is released twice.
    /// </summary>
    void HideMainMenu(CnEvent myevent)
    {
        Component[] p = HUD.GetComponents(typeof(Behaviour));

        foreach (Behaviour c in p)
        {
            c.enabled = false;
        }
        iHideMainMenu = 1;
    }

    /// <summary>
    /// ElementFuncNumber must be a FuncType value below Max; any other value falls outside the
    /// array. The handler runs before this method returns.
    /// </summary>
    public void ReceiveEvent(CnEvent myevent)
    {
        arrayCallFunc[myevent.ElementFuncNumber](myevent);
    }

    void ReceiveNewMapName(CnEvent myevent)
    {
        // Uses Unity's overloaded bool test on the component, so a missing or destroyed display is
        // skipped.
        if (mapName)
        {
            mapName.ReceiveNewMapName(myevent);
        }
    }

    /// <summary>
    /// Payload 0 is a bool that switches mob markers on the minimap.
    /// </summary>
    void ReceiveMinimapMob(CnEvent myevent)
    {
        (HUD.GetComponent(typeof(priteLioNanocom)) as priteLioNanocom).bViewMob = (bool)myevent[0];
    }

    /// <summary>
    /// Payload 0 is a bool that switches shiny markers on the minimap.
    /// </summary>
    void ReceiveMinimapShiny(CnEvent myevent)
    {
        (HUD.GetComponent(typeof(priteLioNanocom)) as priteLioNanocom).bViewShiny = (bool)myevent[0];
    }

    /// <summary>
    /// The stored waypoint is replaced only when showing it. When hiding, the old point stays in
    /// place and is still forwarded below.
    /// </summary>
    void ReceiveMinimapWayPoint(CnEvent myevent)
    {
        priteLioNanocom gui = HUD.GetComponent(typeof(priteLioNanocom)) as priteLioNanocom;
        gui.bViewWayPoint = (bool)myevent[0];
        if (gui.bViewWayPoint)
        {
            gui.WayPointpt = (Vector3)myevent[1];
        }

        // The same flag and point are then sent to the NanoCom script as an ELDisplay event.
        CnEvent e = new CnEvent((int)CnFuncType.GlobalManager, (int)CnScripts.NanoCom);
        e[0] = (int)priteLioNanocom.FuncType.ELDisplay;
        e[1] = gui.bViewWayPoint;
        e[2] = gui.WayPointpt;
        CnEvent.SendEvent(e);
    }

    void ReceiveInputEnable(CnEvent myevent)
    {
        SetAvatarInputEnable((bool)myevent[0]);
    }

    /// <summary>
    /// Hands the event to nano com and then sets iReturn to 1 on it.
    /// </summary>
    void ReceiveWayPoint(CnEvent myevent)
    {
        (HUD.GetComponent(typeof(priteLioNanocom)) as priteLioNanocom).ReceiveWayPoint(myevent);
        myevent.iReturn =1;
    }

    /// <summary>
    /// Sets up the local player. It clears the waypoint, asks the avatar manager for the player,
    /// then hands the returned transform to the camera, platform trigger, light, map name, motion,
    /// sound and script systems.
    /// </summary>
    void ReceiveCreatePlayer(CnEvent FromEvent)
    {
        FromEvent.iReturn = 1;

        CnEvent myevent;

        // A bare event carrying false hides the minimap waypoint before the new player exists.
        myevent = new CnEvent();
        myevent[0] = false;
        ReceiveMinimapWayPoint(myevent);

        // The player data in FromEvent[0] goes to the avatar manager. After SendEvent, the same
        // slot is read back as the player's Transform.
        myevent = new CnEvent((int)CnFuncType.AvatarMgr, (int)IdAvatarMgrFunc.Player);
        myevent[0] = FromEvent[0];
        CnEvent.SendEvent(myevent);

        // Stored before the coroutine starts, because DelayLoadAssets later sends this value to
        // the HUD.
        myuser = (Transform)myevent[0];

        Camera.main.SendMessage("SetAvatar", myuser);
        EpPlatformTrigger.SetPlayer(myuser);

        myevent = new CnEvent((int)CnFuncType.LightMgr, (int)IdLightMgrFunc.OwnAvatarMove);
        myevent[0] = myuser;
        CnEvent.SendEvent(myevent);


        mapName.SetAvatar(myuser);

        myevent = new CnEvent((int)CnFuncType.MotionMgr, (int)IdMotionMgrFunc.SetAvatar);
        myevent[0] = myuser;
        CnEvent.SendEvent(myevent);

        SoundUtil.SetPlayer(myuser);

        myevent = new CnEvent((int)CnFuncType.Scripts, (int)CnScripts.MainGame);
        myevent[0] = myuser;
        CnEvent.SendEvent(myevent);

        // Started by name. HUD assets load only once the loader is ready for overlay mode.
        StartCoroutine("DelayLoadAssets");

        // These cached components are read later by the quit handlers and CheckUpsell.
        myStatus = myuser.GetComponent(typeof(Status)) as Status;
        myowstatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

        // Clearing the flag lets CheckUpsell open the upsell GUI for this player.
        cnUpsell.bUpsellUpdate = false;
    }

	private IEnumerator DelayLoadAssets()
	{
		// Polls once per frame until the asset loader is ready for overlay mode. LoadAssets is
		// sent before SetAvatar, so the HUD has its assets before it gets the avatar.
		while (!AssetLoader.IsReadyFor(AssetLoader.Mode.Overlay))
			yield return 0;

		HUD.SendMessage("LoadAssets");
		HUD.SendMessage("SetAvatar", myuser);
	}

    void ReceiveMobInfo(CnEvent myevent)
    {
        Transform targetmonster;

        // An empty event means no target. MobInfo(null) then clears the panel, the same way Start
        // does.
        if (myevent.GetCount() > 0)
        {
            targetmonster = (Transform)myevent[0];
        }
        else
        {
            targetmonster = null;
        }

        mobinfo.MobInfo(targetmonster);

        CnEvent myEvent2 = new CnEvent();
        myEvent2[0] = targetmonster;

        myevent.iReturn = 1;
    }

    /// <summary>
    /// Fetches the inspect GUI, fills it from the packet struct, and shows it.
    /// </summary>
    public void ReceivePlayerInspect(sP_FE2CL_REP_PC_PLAYER_INSPECT playerInspectStruct)
    {
        var playerInspectGui = GuiHelper.GetGUI<PlayerInspectGui>();
        playerInspectGui.PlayerInspectGuiHandler.SetupPlayerInfo(playerInspectStruct);
        GuiHelper.ShowGUI(playerInspectGui, true);
    }

    public void ReceivePacket(CnEvent myEvent)
    {
        // Payload 0 carries the raw socket data. The packet type chooses the branch, and each
        // branch reads its struct with GetStructT at 0.
        csSocketData socketData = (csSocketData)myEvent[0];

        switch (socketData.GetPacketType())
        {
            // Any movement, jump, fall, slide or vehicle change of the character refreshes the
            // nano icons.
            case (uint)FEPacketType.P_FE2CL_CHARACTER_GO_TO_TARGET:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_ON_JUMP:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_JUMPING:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_FALLING:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_LANDING:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_SLIDING:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_VEHICLE_ON:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_VEHICLE_OFF:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_VEHICLE_FALLING_START:
            case (uint)FEPacketType.P_FE2CL_CHARACTER_VEHICLE_FALLING_END:
                nanowheel.CheckNanoIcon();
                myEvent.iReturn = 1;
                break;
            case (uint)FEPacketType.P_FE2CL_REP_CHANNEL_INFO_SUCC:
                HUD.SendMessage("ReceiveChannelInfo", socketData);

                break;
            case (uint)FEPacketType.P_FE2CL_REP_PC_CHANNEL_NUM:
                {
                    // Builds a line such as "current channel: 2" for channel number 2 and posts it
                    // as a system line.
                    string cur_ch = "current channel: ";
                    sP_FE2CL_REP_PC_CHANNEL_NUM channel_num = socketData.GetStructT<sP_FE2CL_REP_PC_CHANNEL_NUM>(0);
                    cur_ch += channel_num.iChannelNum.ToString();
                    HUD.SendMessage("ReceiveSystem", cur_ch);
                }
                break;
            case (uint)FEPacketType.P_FE2CL_REP_PC_WARP_CHANNEL_FAIL:
                {
                    // Error codes 1 to 4 each pick a message. Any other code leaves the message
                    // box text empty.
                    cnSystemMessageManager.SetFocusOUt(false);
                    sP_FE2CL_REP_PC_WARP_CHANNEL_FAIL msg = socketData.GetStructT<sP_FE2CL_REP_PC_WARP_CHANNEL_FAIL>(0);
                    string newstring = "";
                    switch (msg.iErrorCode)
                    {
                        case 1:
                            newstring = "this code can only be used in freezone.";
                            break;
                        case 2:
                            newstring = "you're already in the channel.";
                            break;
                        case 3:
                            newstring = "the channel number is invalid.";
                            break;
                        case 4:
                            newstring = "the channel is full.";
                            break;
                    }
                    priteLioNanocom.SendMessageBox(gameObject, 0, newstring, 7, null, "", "");
                }
                break;
            case (uint)FEPacketType.P_FE2CL_REP_PC_WARP_CHANNEL_SUCC:
                {
                    // A successful channel warp clears avatars, missiles, effects and bullets
                    // through four separate manager events.
                    cnSystemMessageManager.SetFocusOUt(false);
                    sP_FE2CL_REP_PC_WARP_CHANNEL_SUCC msg = socketData.GetStructT<sP_FE2CL_REP_PC_WARP_CHANNEL_SUCC>(0);
                    CnEvent e = new CnEvent((int)CnFuncType.AvatarMgr, (int)IdAvatarMgrFunc.Clear);
                    CnEvent.SendEvent(e);
                    e = new CnEvent((int)CnFuncType.MissileMgr, (int)IdMissileMgr.Clear);
                    CnEvent.SendEvent(e);
                    e = new CnEvent((int)CnFuncType.EffectMgr, (int)IdEffectMgr.Clear);
                    CnEvent.SendEvent(e);
                    e = new CnEvent((int)CnFuncType.BulletMgr, (int)IdEffectMgr.Clear);
                    CnEvent.SendEvent(e);
                }
                break;
            case (uint)FEPacketType.P_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC:
                {
                    sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC rep = socketData.GetStructT<sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC>(0);

                    chat_ui.ReceiveChat(rep);
                    myEvent.iReturn = 1;
                }
                break;
            case (uint)FEPacketType.P_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL:
                {
                    sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL rep = socketData.GetStructT<sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL>(0);

                    chat_ui.ReceiveChatFail(rep);
                    myEvent.iReturn = 1;
                }
                break;
            // Error codes 2 to 17 each post a fixed system line. Codes outside that range post
            // nothing.
            case (uint)FEPacketType.P_FE2CL_ERROR:
                {
                    sP_FE2CL_ERROR rep = socketData.GetStructT<sP_FE2CL_ERROR>(0);
                    switch (rep.iErrorCode)
                    {
                        case 2:
                            HUD.SendMessage("ReceiveSystem", "Error : Race already started");
                            break;
                        case 3:
                            HUD.SendMessage("ReceiveSystem", "Error : No race map info");
                            break;
                        case 4:
                            HUD.SendMessage("ReceiveSystem", "Error : Race NOT started");
                            break;
                        case 5:
                            HUD.SendMessage("ReceiveSystem", "Error : Race Ring's local ID error");
                            break;
                        case 6:
                            HUD.SendMessage("ReceiveSystem", "Error : Race Ring is not there");
                            break;
                        case 7:
                            HUD.SendMessage("ReceiveSystem", "Error : Race Ring is too far away");
                            break;
                        case 8:
                            HUD.SendMessage("ReceiveSystem", "Error : Race impossible. You are in a group");
                            break;
                        case 9:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target search type error");
                            break;
                        case 10:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target PC is null.");
                            break;
                        case 11:
                            HUD.SendMessage("ReceiveSystem", "Error : GM :Map coord. error.");
                            break;
                        case 12:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target search type error");
                            break;
                        case 13:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target search type error");
                            break;
                        case 14:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target search type error");
                            break;
                        case 15:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target search type error");
                            break;
                        case 16:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target search type error");
                            break;
                        case 17:
                            HUD.SendMessage("ReceiveSystem", "Error : GM : Target search type error");
                            break;
                    }

                }
                break;
            case (uint)FEPacketType.P_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC:
                {
                    sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC rep = socketData.GetStructT<sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC>(0);

                    HUD.SendMessage("ReceiveMenuChat", rep);
                }
                break;
            case (uint)FEPacketType.P_FE2CL_PC_EVENT_OPEN_STATE_CHANGE:
                HUD.SendMessage("NewRingEvent");
                break;
            case (uint)FEPacketType.P_FE2CL_PC_MOTD_LOGIN:
                {
                    sP_FE2CL_PC_MOTD_LOGIN rep = socketData.GetStructT<sP_FE2CL_PC_MOTD_LOGIN>(0);

                    HUD.SendMessage("ReceiveMOTD", rep);
                    myEvent.iReturn = 1;
                }
                break;


            case (uint)FEPacketType.P_FE2CL_GM_REP_REWARD_RATE_SUCC:
                {
                    sP_FE2CL_GM_REP_REWARD_RATE_SUCC packet = socketData.GetStructT<sP_FE2CL_GM_REP_REWARD_RATE_SUCC>(0);
                    // Index 0 is "All" and is skipped, so each line names its category from type.
                    // For example, i = 2 gives "RewardRate Quest Taros: ..." followed by the
                    // fusion matter rate at the same index.
                    string[] type = { "All", "Combat", "Quest", "Shiny", "EPRace" };
                    for (int i = 1; i < packet.afRewardRate_Taros.Length; i++)	// ignore "all" at 0
                    {
                        PriteLioChat.AddEventString(1, "RewardRate " + type[i] + " Taros: " + packet.afRewardRate_Taros[i] + ", FF: " + packet.afRewardRate_FusionMatter[i]);
                    }
                }
                break;

            // Unhandled packet types are passed to the tutorial only while it runs. C# matches
            // case labels by value, so this default placed above the last case does not shadow it.
            default:
                if (cntutorialscript.bTutorial)
                {
                    (GetComponent(typeof(cntutorialscript)) as cntutorialscript).ReceivePacket(myEvent);
                }
                break;

            case (uint)FEPacketType.P_FE2CL_REP_PC_PLAYER_INSPECT:
                    // A failure while reading or showing the inspect data is logged instead of
                    // escaping the packet handler.
                    try
                    {
                        ReceivePlayerInspect(socketData.GetStructT<sP_FE2CL_REP_PC_PLAYER_INSPECT>(0));
                    }
                    catch (System.Exception _ex)
                    {
                        Logger.LogError("sP_FE2CL_REP_PC_PLAYER_INSPECT _ex: " + _ex);
                    }
                break;
        }

    }


    /// <summary>
    /// Wraps the flag in a CnEvent as payload 0. It sends SetInputEnable with that event to the
    /// main camera, and to the object tagged Player if one exists.
    /// </summary>
    public void SetAvatarInputEnable(bool bFlag)
    {
        CnEvent CameraEvent;
        CameraEvent = new CnEvent();
        CameraEvent[0] = (bool)bFlag;

        Camera.main.SendMessage("SetInputEnable", CameraEvent);

        GameObject pUser = GameObject.FindGameObjectWithTag("Player");

        if (pUser != null)
        {
            pUser.SendMessage("SetInputEnable", CameraEvent);
            // Also refreshes myStatus from that tagged object.
            myStatus = pUser.GetComponent(typeof(Status)) as Status;
        }
    }

    /// <summary>
    /// Caches the GlobalManager object if it is not already set, clears the mob info panel, locks
    /// the cursor, and sends MgrToDispatcher to the global manager.
    /// </summary>
    void Start()
    {
        if (pGManager == null)
        {
            pGManager = GameObject.FindGameObjectWithTag("GlobalManager");
        }

        mobinfo.MobInfo(null);
        Screen.lockCursor = true;

        CnEvent myevent;

        myevent = new CnEvent((int)CnFuncType.GlobalManager, (int)IdPacketMgrFunc.MgrToDispatcher);
        CnEvent.SendEvent(myevent);
    }

    /// <summary>
    /// Acts only when the flag changes. Opening unlocks the cursor and stops avatar input, closing
    /// does the reverse, and either way the HUD is told the new state.
    /// </summary>
    void ShowNanoMenu(bool bFlag)
    {
        if (bMenuMode != bFlag)
        {
            bMenuMode = bFlag;

            if (bMenuMode)
            {
                Screen.lockCursor = false;
                SetAvatarInputEnable(false);
            }
            else
            {
                Screen.lockCursor = true;
                SetAvatarInputEnable(true);
            }

            HUD.SendMessage("SetViewMenu", bMenuMode);
        }
    }

    /// <summary>
    /// Works the same as ShowNanoMenu but sends ForceSetViewMenu to the HUD.
    /// </summary>
    void ForceShowNanoMenu(bool bFlag)
    {
        if (bMenuMode != bFlag)
        {
            bMenuMode = bFlag;

            if (bMenuMode)
            {
                Screen.lockCursor = false;
                SetAvatarInputEnable(false);
            }
            else
            {
                Screen.lockCursor = true;
                SetAvatarInputEnable(true);
            }

            HUD.SendMessage("ForceSetViewMenu", bMenuMode);
        }
    }

    /// <summary>
    /// Only sets bInputEnable. Update then derives the cursor lock from it.
    /// </summary>
    public void ShowMouseCursor(bool state)
    {
        bInputEnable = state;
    }

    void Update()
    {
        // ProvidenceClient.Tick receives the player transform, which is null before
        // ReceiveCreatePlayer runs.
        ProvidenceClient.Tick(myuser);

        // Holding L on the held saber deploys or retracts its blade.
        if (myuser != null)
        {
            cnAvatarStatus avatarStatus = (cnAvatarStatus)myuser.GetComponent("cnAvatarStatus");

            if (avatarStatus != null)
            {
                ActorSkinCombiner actorSkinCombiner = avatarStatus.actorSkin;
                if (actorSkinCombiner != null)
                {
                    GameObject heldWeapon = actorSkinCombiner.GetObject(ActorSkinCombiner.AttachName.Weapon);

                    if (heldWeapon != null && heldWeapon.name.IndexOf("sword_fusionsaber") >= 0)
                    {
                        Animation anim = heldWeapon.animation;

                        if (anim != null)
                        {
                            AnimationState sword_deploy = anim["FusionSaber_BladeDeploy"];

                            if (sword_deploy != null)
                            {
                                Transform blade = heldWeapon.transform.Find("FusionSaber_Model/Blade_Control");

                                if (blade != null)
                                {
                                    bool isHoldingTitle = false;
                                    // The key is ignored while chat or a text field takes the input.
                                    if (bInputEnable && !PriteLioChat.IsInputEnabled() && !Cached.AnyInputActive)
                                        isHoldingTitle = Input.GetKey(KeyCode.L);

                                    // Layer 17 marks a press in progress. The direction is chosen
                                    // only on the first frame of a press, from the current scale,
                                    // so holding L does not flip it every frame.
                                    if (isHoldingTitle)
                                    {
                                        if (sword_deploy.layer != 17)
                                        {
                                            // Stopping the animation and disabling the clip state
                                            // means the clip no longer plays. The blade scale is
                                            // then set only by the code below.
                                            anim.Stop();
                                            sword_deploy.enabled = false;
                                            sword_deploy.layer = 17;
                                            // Above half height the blade retracts (speed -1);
                                            // otherwise it deploys (speed 1). A blade caught at
                                            // 0.6 while deploying retracts on the next press.
                                            if (blade.localScale.y > 0.5f)
                                                sword_deploy.speed = -1.0f;
                                            else
                                                sword_deploy.speed = 1.0f;
                                        }
                                    }
                                    else if (sword_deploy.layer == 17)
                                    {
                                        // Releasing L moves the marker to 18, so the next press
                                        // counts as new while the current motion keeps running.
                                        sword_deploy.layer = 18;
                                    }

                                    // Motion continues under either marker until speed reaches
                                    // zero, so even a short tap finishes the stroke.
                                    if ((sword_deploy.layer == 17 || sword_deploy.layer == 18) && sword_deploy.speed != 0.0f)
                                    {
                                        // The rate is 1 / 0.28 ≈ 3.57 scale units per second, so a
                                        // full stroke between 0.001 and 1 takes about 0.28
                                        // seconds. At 60 fps that is about 0.06 per frame, roughly
                                        // 17 frames.
                                        const float bladeTimeout = 0.28f;
                                        float bladeScaleY = blade.localScale.y;
                                        if (sword_deploy.speed > 0)
                                        {
                                            bladeScaleY += UnityEngine.Time.deltaTime * (1.0f / bladeTimeout);

                                            // Each end clamps, to 1.0 or 0.001, and sets speed to
                                            // zero, which halts motion until the next press.
                                            if (bladeScaleY >= 1.0f)
                                            {
                                                bladeScaleY = 1.0f;
                                                sword_deploy.speed = 0.0f;
                                            }
                                        }
                                        else if (sword_deploy.speed < 0)
                                        {
                                            bladeScaleY -= UnityEngine.Time.deltaTime * (1.0f / bladeTimeout);

                                            if (bladeScaleY <= 0.001f)
                                            {
                                                bladeScaleY = 0.001f;
                                                sword_deploy.speed = 0.0f;
                                            }
                                        }

                                        // Near zero height the X and Z scales also drop to 0.001,
                                        // so a retracted blade is flattened on every axis.
                                        if (bladeScaleY > 0.002f)
                                        {
                                            blade.localScale = new Vector3(1.0f, bladeScaleY, 1.0f);
                                        }
                                        else
                                        {
                                            blade.localScale = new Vector3(0.001f, bladeScaleY, 0.001f);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Runs CheckUpsell every frame while in main game mode and outside the tutorial.
        if (GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame) && (cntutorialscript.bTutorial == false))
        {
            CheckUpsell(null);
        }

        // The cursor lock follows state only while input is on and no system popup is up. The help
        // view frees the cursor; otherwise it is locked unless the nano menu is open.
        if (bInputEnable && !cnSystemMessageManager.IsSysPopUp())
        {
            if (GameFrame.bHelp)
            {
                Screen.lockCursor = false;
            }
            else
            {
                Screen.lockCursor = !bMenuMode;
            }
        }

        if (!cnSystemMessageManager.IsSysPopUp() && Input.GetKeyUp(KeyCode.Return))
        {
            // Counting happens only while this component is enabled. Starting from 1 after
            // HideMainMenu, the first Return goes to 2. The second re-enables every HUD Behaviour
            // and resets to 0, and the increment leaves it at 1, so later presses repeat the same
            // two-step cycle.
            if (iHideMainMenu > 0 && enabled)
            {
                if (iHideMainMenu > 1)
                {
                    Component[] p = HUD.GetComponents(typeof(Behaviour));

                    foreach (Behaviour c in p)
                    {
                        c.enabled = true;
                    }
                    iHideMainMenu = 0;
                }
                iHideMainMenu++;
            }
        }



    }
    /// <summary>
    /// Refreshes the buff icon list on the HUD icon component. The event is not read.
    /// </summary>
    void ReceiveUpdateSkillBuff(CnEvent myevent)
    {
        PriteLioSkillBuffIcon guiSkillBuffIcon = (HUD.GetComponent(typeof(PriteLioSkillBuffIcon)) as PriteLioSkillBuffIcon);
        guiSkillBuffIcon.UpdateIconList();
    }

    void ReceiveUpdateSkillCashBuff(CnEvent myevent)
    {
        PriteLioSkillBuffIcon guiSkillBuffIcon = (HUD.GetComponent(typeof(PriteLioSkillBuffIcon)) as PriteLioSkillBuffIcon);
        guiSkillBuffIcon.UpdateCashIconList();
    }

    /// <summary>
    /// Public entry that does the same as ReceiveUpdateSkillCashBuff without needing an event.
    /// </summary>
    public void CashIconTest()
    {
        PriteLioSkillBuffIcon guiSkillBuffIcon = (HUD.GetComponent(typeof(PriteLioSkillBuffIcon)) as PriteLioSkillBuffIcon);
        guiSkillBuffIcon.UpdateCashIconList();
    }

    void ReceiveUpdateSkillBuffForNPC(CnEvent myevent)
    {
        Transform targetPlayer = (Transform)myevent[0];
        PriteLioSkillBuffIcon guiSkillBuffIcon = (HUD.GetComponent(typeof(PriteLioSkillBuffIcon)) as PriteLioSkillBuffIcon);
        // Refreshes buff icons only for the avatar shown in the mob info panel in player display.
        // Buffs of any other target therefore leave the shown list alone.
        if (guiSkillBuffIcon
            && targetPlayer == mobinfo.InfoAvatar
            && mobinfo.displaytype == 0) // MobDisplayType.Player 0
        {
            guiSkillBuffIcon.UpdateIconListForNPC(targetPlayer);
        }
    }

    /// <summary>
    /// obj must be a boxed int holding the group member ID. It is sent in a warp recall request
    /// through the packet manager.
    /// </summary>
    void RecallOk(object obj)
    {
        int iRecallGroupMemberID = (int)obj;
        CnEvent e;
        e = new CnEvent((int)CnFuncType.PacketMgr, (int)IdPacketMgrFunc.Send);
        sP_CL2FE_REQ_WARP_USE_RECALL recallOKPacket;
        recallOKPacket.iGroupMemberID = iRecallGroupMemberID;

        csSocketData socketData = new csSocketData();
        socketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_WARP_USE_RECALL)),
            (int)FEPacketType.P_CL2FE_REQ_WARP_USE_RECALL);

        socketData.SetStruct(recallOKPacket, 0);

        e[0] = socketData;
        CnEvent.SendEvent(e);

        // After sending, plays the recall sound and spawns the recall effect bullet named in the
        // player's Status. It also clears bRecallLock and re-enables movement packets.
        SoundUtil.Playsound("Recall_Warp");

        Transform myuser;
        myuser = UserContainer.GetPlayer();
        if (myuser)
        {
            Status status = myuser.GetComponent(typeof(Status)) as Status;
            AvatarUtil.MakeBullet(myuser, myuser, status.iRecallEffectBullet, 0);

            cnOwnAvatarStatus ownAvatarStatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
            ownAvatarStatus.bRecallLock = false;

            cnAvatarThirdPersonMove thirdPersonMove = myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
            thirdPersonMove.bEnableSendPacket = true;
        }
    }

    /// <summary>
    /// Sends the same request with member ID 0. It then unlocks recall and movement packets like
    /// RecallOk, without the sound or effect.
    /// </summary>
    void RecallNo(object obj)
    {
        int iRecallGroupMemberID = (int)obj;
        CnEvent e;
        e = new CnEvent((int)CnFuncType.PacketMgr, (int)IdPacketMgrFunc.Send);
        sP_CL2FE_REQ_WARP_USE_RECALL recallOKPacket;
        recallOKPacket.iGroupMemberID = 0;

        csSocketData socketData = new csSocketData();
        socketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_WARP_USE_RECALL)),
            (int)FEPacketType.P_CL2FE_REQ_WARP_USE_RECALL);

        socketData.SetStruct(recallOKPacket, 0);

        e[0] = socketData;
        CnEvent.SendEvent(e);

        Transform myuser;
        myuser = UserContainer.GetPlayer();
        if (myuser)
        {
            Status status = myuser.GetComponent(typeof(Status)) as Status;

            cnOwnAvatarStatus ownAvatarStatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
            ownAvatarStatus.bRecallLock = false;

            cnAvatarThirdPersonMove thirdPersonMove = myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
            thirdPersonMove.bEnableSendPacket = true;
        }
    }



    /// <summary>
    /// Payload 0 is the bool passed to ForceShowNanoMenu.
    /// </summary>
    void ReceiveForceShowNanoMenu(CnEvent myevent)
    {
        bool flag = (bool)myevent[0];
        ForceShowNanoMenu(flag);
    }
    /// <summary>
    /// Coroutine that asks the global manager for its mode through GetEnumValue, reading the answer
    /// back from payload 0. It retries every 0.05 seconds until the manager reports GeneratePanel,
    /// and only then sends funcName to the HUD.
    /// </summary>
    IEnumerator SendMessage(string funcName)
    {
        int sceneStep = 0;
        CnEvent EGetSceneStep;
        EGetSceneStep = new CnEvent((int)CnFuncType.GlobalManager, (int)IdGlobalManagerFunc.GetEnumValue);
        CnEvent.SendEvent(EGetSceneStep);
        sceneStep = (int)EGetSceneStep[0];
        while ((int)GlobalManager.EnumMode.GeneratePanel != sceneStep)
        {
            CnEvent.SendEvent(EGetSceneStep);
            sceneStep = (int)EGetSceneStep[0];
            yield return new WaitForSeconds(0.05f);
        }
        HUD.SendMessage(funcName);
    }
    void ReceiveToQuitLogOut(CnEvent myevent)
    {
        // Switches the global manager to Default mode, sends an exit packet with the player's ID,
        // and resets the chat tabs. It then waits for GeneratePanel before telling the HUD
        // OnToQuitLogOut.
        CnEvent.SendEvent(new CnEvent((int)CnFuncType.GlobalManager, (int)IdGlobalManagerFunc.Change),
            (int)GlobalManager.EnumMode.Default);

        sP_CL2FE_REQ_PC_EXIT exitPacket;

        exitPacket.iID = myStatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_EXIT)),
            (int)FEPacketType.P_CL2FE_REQ_PC_EXIT, exitPacket);

        chat_ui.ResetTab();

        StartCoroutine(SendMessage("OnToQuitLogOut"));
    }
    void ReceiveToCharacter(CnEvent myevent)
    {
        // Same exit sequence as ReceiveToQuitLogOut, ending with OnToCharacter.
        CnEvent.SendEvent(new CnEvent((int)CnFuncType.GlobalManager, (int)IdGlobalManagerFunc.Change),
            (int)GlobalManager.EnumMode.Default);

        sP_CL2FE_REQ_PC_EXIT exitPacket;

        exitPacket.iID = myStatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_EXIT)),
            (int)FEPacketType.P_CL2FE_REQ_PC_EXIT, exitPacket);

        chat_ui.ResetTab();

        StartCoroutine(SendMessage("OnToCharacter"));
    }

    void ReceiveToShardWarp(CnEvent myevent)
    {
        // Same exit sequence, also ending with OnToCharacter on the HUD.
        CnEvent.SendEvent(new CnEvent((int)CnFuncType.GlobalManager, (int)IdGlobalManagerFunc.Change),
            (int)GlobalManager.EnumMode.Default);

        sP_CL2FE_REQ_PC_EXIT exitPacket;

        exitPacket.iID = myStatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_EXIT)),
            (int)FEPacketType.P_CL2FE_REQ_PC_EXIT, exitPacket);

        chat_ui.ResetTab();

        StartCoroutine(SendMessage("OnToCharacter"));
    }


    void ReceiveToQuit(CnEvent myevent)
    {
        // Same exit sequence, ending with OnToQuit.
        CnEvent.SendEvent(new CnEvent((int)CnFuncType.GlobalManager, (int)IdGlobalManagerFunc.Change),
            (int)GlobalManager.EnumMode.Default);

        sP_CL2FE_REQ_PC_EXIT exitPacket;

        exitPacket.iID = myStatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_EXIT)),
            (int)FEPacketType.P_CL2FE_REQ_PC_EXIT, exitPacket);

        chat_ui.ResetTab();

        StartCoroutine(SendMessage("OnToQuit"));
    }

    void ReceiveToTimeOutQuit(CnEvent myevent)
    {
        // Tells the HUD at once, with no mode change, exit packet or wait.
        HUD.SendMessage("OnToQuit", null);
    }

    void ReceiveToDuplicateOut(CnEvent myevent)
    {
        // Works like ReceiveToTimeOutQuit but sends OnToQuitLogOut.
        HUD.SendMessage("OnToQuitLogOut", null);
    }

    void ReceiveNanoWheelGumBallUpdate(CnEvent myevent)
    {
        // Payload 0 is an int passed on to the nano wheel gum ball effect.
        nanowheel.SetNanoGumBallEffect((int)myevent[0]);
    }

    void ReceiveNanoWheelUpdate(CnEvent myevent)
    {
        nanowheel.CheckNanoIcon();
    }

    public void CheckUpsell(CnEvent mevent)
    {
        // Returns early when the localized upsell setting is disabled. Otherwise, while
        // cnUpsell.bUpsellUpdate and myowstatus.bInsMap are both false, it opens the upselling
        // timer GUI and sends the player's level to the upselling GUI. The event argument is not
        // read.
        if (localized.Upsell == eLocalSysInOut.Disabled)
        {
            return;
        }
        // Logs the payment flag and both conditions every time the disabled check is passed.
        Logger.LogWarning("CnCharSelectionMode.iPaymentFlag: " + CnCharSelectionMode.iPaymentFlag +
            " cnUpsell.bUpsellUpdate: " + cnUpsell.bUpsellUpdate +
            " this.myowstatus.bInsMap: " + myowstatus.bInsMap);
        if (!cnUpsell.bUpsellUpdate && !myowstatus.bInsMap)
        {
            CnEvent.SendEvent(new CnEvent((int)CnFuncType.GuiMgr, (int)IdGuiMgr.OpenGui),
                (int)PriteLioMgrOpenGuiFunc.UpsellingTimer);
            CnEvent.SendEvent(new CnEvent((int)CnFuncType.GuiMgr, (int)IdGuiMgr.SendToGui, (int)PriteLioMgrOpenGuiFunc.Upselling),
                myStatus.iLevel);
        }
    }
}
