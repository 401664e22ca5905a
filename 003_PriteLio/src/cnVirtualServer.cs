/*
 * Stands in for a game server on the client, answering the client's outgoing request packets with
 * made-up reply packets and emitting tutorial-manager events so that scripted tutorial steps can
 * advance. ReceivePacket switches on each request's packet type and reads the request struct with
 * GetStructT. It then builds the matching reply struct from the player's local components and
 * tables, and hands the bytes back through a VBUTTON process-packet event. Some requests are
 * instead forwarded unchanged to the tutorial manager. Update runs two timers of its own: a health
 * and nano-stamina tick every five seconds outside combat, and a poison damage tick every two
 * seconds while damage-over-time is on. Combat begin/end and dot on/off requests change the state
 * those timers read.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class cnVirtualServer : MonoBehaviour {
    /// <summary>
    /// Gates Update's timed packets and is set through SetVSvrFlag, which also restarts the tick
    /// timer. ReceivePacket does not read it.
    /// </summary>
    public bool bVirtualServer = false;
    /// <summary>
    /// Time of the last health/stamina tick, or of enabling; Update sends the next tick once more
    /// than 5 seconds have passed since it.
    /// </summary>
    float fTimer;
    /// <summary>
    /// Set from dot on/off requests. Only the value 1 makes Update send poison ticks, and any other
    /// value stops them.
    /// </summary>
    private int iDotFlag = 0;
    /// <summary>
    /// Time of the last poison tick or of the last on/off request; the next tick fires once more
    /// than 2 seconds have passed since it.
    /// </summary>
    private float fDotTimer;
    /// <summary>
    /// True between combat-begin and combat-end requests. While it is true, the five-second
    /// regeneration tick is held back.
    /// </summary>
    private bool bCombatMode = false;
    
    /// <summary>
    /// Style multiplier table with row = attacker style + 1 and column = defender style + 1, so a
    /// style of -1 lands on the NULL row or column. The diagonal is 1.0. Within the three real
    /// styles each pairing is 1.5 one way and 0.5 the other. The NULL row gives 0.5 against any
    /// real style.
    /// </summary>
    private float[,] g_afStyleEffect = {
        //{NULL, Balanced, Pugnacious, Timid}
        {1.0f, 0.5f, 0.5f, 0.5f},       // NULL
        {1.5f, 1.0f, 0.5f, 1.5f},       // Balanced
        {1.5f, 1.5f, 1.0f, 0.5f},       // Pugnacious
        {1.5f, 0.5f, 1.5f, 1.0f}        // Timid
    };
    /// <summary>
    /// The three values the style table is built from: equal styles, defender favored and attacker
    /// favored.
    /// </summary>
    const float g_fStyleMod_Tie = 1.0f;
    const float g_fStyleMod_WinDefender = 0.5f;
    const float g_fStyleMod_WinAttacker = 1.5f;

    /// <summary>
    /// Maps style values -1 through 2 to table indices by adding one; a value outside that range
    /// throws IndexOutOfRangeException. Example: attacker 0 against defender 2 reads [1,3] = 1.5.
    /// </summary>
    private float GetStyleEffect(int iAttackerStyle, int pDefenderStyle) {
        return g_afStyleEffect[iAttackerStyle + 1, pDefenderStyle + 1];
    }

    /// <summary>
    /// Starts the tick clock at scene start, so the first regeneration tick is at least five
    /// seconds away.
    /// </summary>
    void Start () {
        fTimer = Time.time;
    }

    /// <summary>
    /// Turning the server on or off also restarts the five-second window, so the first tick after
    /// enabling waits a full interval.
    /// </summary>
    public void SetVSvrFlag(bool bFlag) {
        bVirtualServer = bFlag;
        fTimer = Time.time;   // Reset timer
    }
		
	/// <summary>
	/// Checks two independent timers each frame. Either, both or neither may fire in the same
	/// frame.
	/// </summary>
	void Update () {
        // Only run the virtual server if it's explicitly enabled and wait for the game to be ready first
        if (bVirtualServer && DongLoader.IsReadyForPlay()) {
            // Regeneration tick, sent when more than five seconds have passed outside combat. It
            // reports HP raised by 200 but never above max, nano battery 0, and 200 stamina for
            // each of three nanos. Example: with max 1000, current 900 gives 1000 and current 500
            // gives 700. The timer restarts after each send, so ticks stay at least five seconds
            // apart even across slow frames.
            if (Time.time - fTimer > 5.0f && !bCombatMode) {
                Transform player = UserContainer.GetPlayer();
                cnOwnAvatarStatus ownAvatarStatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
                Status pcStatus = player.GetComponent(typeof(Status)) as Status;
                sP_FE2CL_REP_PC_TICK tick = default(sP_FE2CL_REP_PC_TICK);
                tick.iHP = Mathf.Min(pcStatus.iMaxHP, pcStatus.iCurHP + 200);
                tick.iBatteryN = 0;
                // The reply's nano array is allocated here with three entries, one per nano, and
                // each entry is given 200 stamina.
                tick.aNano = new sNano[3];
                for (int i = 0; i < 3; ++i) {
                    tick.aNano[i].iStamina = 200;
                }
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_TICK)), (int)(PACKET_ID.P_FE2CL_REP_PC_TICK), tick);
                fTimer = Time.time;
            }

            // Poison tick, independent of combat mode and of the regeneration timer. While
            // iDotFlag is 1, it fires every two seconds and builds a time-buff tick header
            // followed by a dot-damage result in one packet.
            if (iDotFlag == 1 && Time.time - fDotTimer > 2.0f)
            {
                Transform player = UserContainer.GetPlayer();
                cnOwnAvatarStatus ownAvatarStatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
                Status pcStatus = player.GetComponent(typeof(Status)) as Status;
                NanoContainer nanoContainer = player.GetComponent(typeof(NanoContainer)) as NanoContainer;

                sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK packet = default(sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK);
                packet.iTB_ID = (int)eCSTB.eCSTB___Poison;
                packet.iID = pcStatus.iID;
                packet.eCT = 1; // pc

                sSkillResult_DotDamage packetDot = default(sSkillResult_DotDamage);
                packetDot.eCT = 1;
                packetDot.bProtected = 0;
                packetDot.bNanoDeactive = 0;
                packetDot.iConditionBitFlag = 0;

                // HP drops by 100 but not below 100, and the reported damage is the difference.
                // Example: 350 becomes 250 with 100 damage, 150 becomes 100 with 50 damage, and
                // 100 stays 100 with 0 damage.
                int minHP = Mathf.Max(100, pcStatus.iCurHP - 100);
                packetDot.iDamage = pcStatus.iCurHP - minHP;
                packetDot.iHP = minHP;
                packetDot.iID = pcStatus.iID;
                packetDot.iStamina = (short)nanoContainer.m_iStamina;
                // Marks the player as poisoned in the result's condition flags.
                packetDot.iConditionBitFlag |= (int)(eCSTB.ECSB_POISON);
                // Restarting the timer here sets the two-second spacing between poison ticks.
                fDotTimer = Time.time;

                csSocketData data = new csSocketData();
                // Buffer sized for header plus payload. The dot result is written at an offset
                // equal to the header's marshaled size, so the two structs sit back to back.
                data.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK)) + Marshal.SizeOf(typeof(sSkillResult_DotDamage)), (int)PACKET_ID.P_FE2CL_CHAR_TIME_BUFF_TIME_TICK);
                data.SetStruct(packet, 0);
                data.SetStruct(packetDot, Marshal.SizeOf(typeof(sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK)));
                // The reply goes back through the VBUTTON process-packet event with the buffer in
                // slot 0, the same route SendPacket uses.
                CnEvent myEvent = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL_USE_PROCESSPACKET);

                myEvent[0] = data;
                CnEvent.SendEvent(myEvent);
            }
        }
    }

    /// <summary>
    /// Wraps one marshaled struct in a packet buffer of the given size and type and dispatches it
    /// as a process-packet event. Callers pass Marshal.SizeOf of the struct so the buffer matches
    /// what SetStruct writes. Replies with trailing results build their buffers by hand instead.
    /// </summary>
    void SendPacket(int iSize, int iPackID, object Packet) {
        csSocketData data = new csSocketData();
        data.InitPacket(iSize, iPackID);
        data.SetStruct(Packet);

        CnEvent myEvent = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL_USE_PROCESSPACKET);

        myEvent[0] = data;
        CnEvent.SendEvent(myEvent);
    }

    /// <summary>
    /// Forwards the client's own packet, unchanged, to the tutorial manager. The GENERAL event
    /// carries the receiver ID in slot 0 and the buffer in slot 1.
    /// </summary>
    void SendProcessPacket(csSocketData data)
    {
        CnEvent myEvent = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL, (int)CnDefine.GENERAL.GENERAL_RECEIVE_VIRTUAL_PACKET);
        myEvent[0] = (int)CnDefine.VBUTTON.VBTN_TUTORIAL_MGR_RECEIVE_VIRTUAL_PACKET;
        myEvent[1] = data;
        CnEvent.SendEvent(myEvent);
    }

    /// <summary>
    /// Notifies the tutorial manager of a step, with the same receiver ID in slot 0 as
    /// SendProcessPacket and the step code in slot 1.
    /// </summary>
    void SendTutorialEvent(int type)
    {
        CnEvent myEvent = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL, (int)CnDefine.GENERAL.GENERAL_TUTORIAL_EVENT);
        myEvent[0] = (int)CnDefine.VBUTTON.VBTN_TUTORIAL_MGR_RECEIVE_VIRTUAL_PACKET;
        myEvent[1] = type;
        CnEvent.SendEvent(myEvent);
    }

    /// <summary>
    /// Builds the kill reward, sent whenever a target's HP reaches zero. It first emits the
    /// kill-enemy tutorial event, then asks the mission manager for its list. The list is read from
    /// slot 0 of that same event after SendEvent returns, so the handler fills it in during
    /// dispatch.
    /// </summary>
    void SendReward()
    {
        Transform player = UserContainer.GetPlayer();
        SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_KILL_TUTORIAL_ENEMY);

        cnOwnAvatarStatus ownAvatarStatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        CnEvent myGetMissionNodeList = new CnEvent((int)CnDefine.GENERAL.GENERAL_MISSION_MGR_GET_MISSIONLIST, 0);
        CnEvent.SendEvent(myGetMissionNodeList);
        ArrayList pMissionList = (ArrayList)myGetMissionNodeList[0];

        // Reward totals: taros and both batteries are reported as currently held, and fusion
        // matter as current plus 30 (70 becomes 100).
        sP_FE2CL_REP_REWARD_ITEM rewardItem = default(sP_FE2CL_REP_REWARD_ITEM);
        rewardItem.m_iCandy = ownAvatarStatus.iTaros;
        rewardItem.m_iFusionMatter = ownAvatarStatus.iFusionMatter + 30;
        rewardItem.m_iBatteryN = ownAvatarStatus.iBatteryNano;
        rewardItem.m_iBatteryW = ownAvatarStatus.iBatteryWpn;
        bool bTutorialComplete = false;
        // The item reward depends on whether any listed mission has m_iHMissionID 1. Nodes whose
        // GetMe returns null are skipped.
        if (pMissionList.Count > 0)
        {
            foreach (cnMissionNode pNode in pMissionList) {
                MissionElement pMIS = pNode.GetMe();
                if (pMIS != null && pMIS.m_iHMissionID == 1) {
                    bTutorialComplete = true;
                }
            }
        }
        // Without that mission, the reward packet carries no trailing items, so its size is just
        // the header struct.
        if (!bTutorialComplete) {
            rewardItem.iItemCnt = 0;
            SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_REWARD_ITEM)),
                (int)PACKET_ID.P_FE2CL_REP_REWARD_ITEM, rewardItem);
            return;
        }
        // With the mission present, one item reward follows the header: a grenade-type item with
        // table ID 537 and option 1, placed in inventory slot 1.
        sItemReward newItem = default(sItemReward);
        rewardItem.iItemCnt = 1;
        newItem.eIL = (int)eITEM_LOCATION.INVENTORY;
        newItem.iSlotNum = 1;
        newItem.sItem.iType = (int)eITEM_TYPE.GRENADE;
        newItem.sItem.iID = 537;
        newItem.sItem.iOpt = 1;

        csSocketData data = new csSocketData();
        // Header and single item are packed back to back, with the item at the header's marshaled
        // size.
        data.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_REWARD_ITEM)) + Marshal.SizeOf(typeof(sItemReward)), (int)PACKET_ID.P_FE2CL_REP_REWARD_ITEM);
        data.SetStruct(rewardItem, 0);
        data.SetStruct(newItem, Marshal.SizeOf(typeof(sP_FE2CL_REP_REWARD_ITEM)));

        CnEvent myEvent = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL_USE_PROCESSPACKET);
        myEvent[0] = data;
        CnEvent.SendEvent(myEvent);
    }

    /// <summary>
    /// Entry point for the client's outgoing packets. The buffer comes from slot 0 of the event and
    /// its packet type picks the case. Each case either builds a reply, forwards the buffer to the
    /// tutorial manager, updates local state, or does nothing. Types not listed fall to the empty
    /// default.
    /// </summary>
    public void ReceivePacket(CnEvent myEvent) {
        csSocketData data = (csSocketData)myEvent[0];
        switch (data.GetPacketType()) {

            // Pure tutorial triggers, with no reply packet.
            case (int)PACKET_ID.C_FE_TAB_VIEW_UP: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_TAB_UP);
                break;
            }
            case (int)PACKET_ID.C_FE_TAB_VIEW_DOWN: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_TAB_UP);
                break;
            }
            case (int)PACKET_ID.C_FE_KEY_RETURN: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_KEY_RETURN);
                break;
            }
            // Attack on NPCs. The request's fixed struct is followed by iNPCCnt 4-byte NPC IDs.
            // The reply is a success header followed by one attack result per target, in the same
            // order.
            case (int)PACKET_ID.P_CL2FE_REQ_PC_ATTACK_NPCs: {
                
                Transform player = UserContainer.GetPlayer();
                cnOwnAvatarStatus ownAvatarStatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
                NanoContainer nanoContainer = player.GetComponent(typeof(NanoContainer)) as NanoContainer;

                sP_CL2FE_REQ_PC_ATTACK_NPCs sPacket = data.GetStructT<sP_CL2FE_REQ_PC_ATTACK_NPCs>();

                // Style -1, the NULL row, is used when no nano is out; otherwise the player's own
                // style applies.
                int iStyle = -1;
                if (nanoContainer.m_pCurNano != null) {
                    Status pcStatus = player.GetComponent(typeof(Status)) as Status;
                    iStyle = pcStatus.iStyle;
                }

                sP_FE2CL_PC_ATTACK_NPCs_SUCC pAPacket = default(sP_FE2CL_PC_ATTACK_NPCs_SUCC);
                pAPacket.iNPCCnt = sPacket.iNPCCnt;
                pAPacket.iBatteryW = ownAvatarStatus.iBatteryWpn;

                csSocketData sdata = new csSocketData();
                // The reply buffer holds the header plus iNPCCnt results; for example, three
                // targets need header size + 3 × result size. Result i is written at header size +
                // i × result size.
                sdata.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_NPCs_SUCC)) + Marshal.SizeOf(typeof(sAttackResult)) * sPacket.iNPCCnt, (int)PACKET_ID.P_FE2CL_PC_ATTACK_NPCs_SUCC);
                sdata.SetStruct(pAPacket, 0);

                for (int i = 0; i < sPacket.iNPCCnt; i++) {
                    sAttackResult attackResult = new sAttackResult();
                    // Target ID i sits at request-struct size + 4 × i, one int per target.
                    int targetID = data.GetStructT<int>(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs)) + 4 * i);

                    Transform npc = NpcContainer.SearchNpc(targetID);
                    Status npcStatus = npc.GetComponent(typeof(Status)) as Status;

                    attackResult.iID = targetID;
                    // Base damage of 200 is scaled by the style table. Example: attacker style 0
                    // against defender style 2 gives 200 × 1.5 = 300. With no nano against any
                    // real style, it gives 200 × 0.5 = 100.
                    int damage = (int)(200.0f * GetStyleEffect(iStyle, npcStatus.iStyle));
                    // During a tutorial step flagged not to kill, hits land for zero damage so the
                    // NPC survives.
                    if (cntutorialscript.bTutorial && cntutorialscript.bDontKill) {
                        damage = 0;
                    }
                    attackResult.iDamage = damage;
                    // Reported HP is the NPC's current HP minus damage. For example, 250 - 300 =
                    // -50, which is clamped to 0 below.
                    attackResult.iHP = npcStatus.iCurHP - damage;
                    attackResult.bProtected = 0;
                    attackResult.iHitFlag = 0;
                    SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_NPC_ATTACK);

                    // A kill sets HP to zero and triggers SendReward once per killed target, so
                    // several kills in one request send several rewards. All of them go out before
                    // the attack reply itself.
                    if (attackResult.iHP <= 0) {
                        attackResult.iHP = 0;
                        SendReward();
                    }

                    sdata.SetStruct(attackResult, Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_NPCs_SUCC)) + Marshal.SizeOf(typeof(sAttackResult)) * i);
                }

                CnEvent myEvent1 = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL_USE_PROCESSPACKET);
                myEvent1[0] = sdata;
                CnEvent.SendEvent(myEvent1);
                break;
            }
            // Echoes the chat text back as a success reply stamped with the player's ID, then
            // reports the chat step to the tutorial.
            case (int)PACKET_ID.P_CL2FE_REQ_SEND_FREECHAT_MESSAGE: {
                
                Component player = (Component)UserContainer.GetPlayer();
                player.GetComponent(typeof(cnOwnAvatarStatus));
                Status pcStatus = player.GetComponent(typeof(Status)) as Status;

                sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE sPacket = data.GetStructT<sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE>();

                sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC packet = default(sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC);
                packet.iPC_ID = pcStatus.iID;
                packet.szFreeChat = sPacket.szFreeChat;
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC)), (int)PACKET_ID.P_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC, packet);
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_SEND_CHAT);
                break;
            }
            case (int)PACKET_ID.C_FE_TUTORIAL_SEE_END: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_SEE_END);
                break;
            }
            case (int)PACKET_ID.C_FE_TUTORIAL_SEE_START: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_SEE_START);
                break;
            }
            case (int)PACKET_ID.C_FE_TUTORIAL_SEE_SKIP: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_SKIP_TUTORIAL);
                break;
            }
            case (int)PACKET_ID.C_FE_TUTORIAL_DIALOG_END: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_START_TUTORIAL);
                break;
            }
            case (int)PACKET_ID.C_FE_TUTORIAL_DIALOG_SKIP: {
                
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_DIALOG_SKIP);
                break;
            }
            // Virtual-server init requests are passed straight to the tutorial manager rather than
            // answered here.
            case (int)PACKET_ID.C_FE_INIT_VIRTUAL_SERVER: {
                
                SendProcessPacket(data);
                break;
                   }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_LOADING_COMPLETE: {
                
                // Loading completion is acknowledged with an empty success struct.
                sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC packet = default(sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC);
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC)), (int)PACKET_ID.P_FE2CL_REP_PC_LOADING_COMPLETE, packet);
                break;
            }
            // Tutorial specific
            // Move item out of and to toolbar
            case (int)PACKET_ID.P_CL2FE_REQ_ITEM_MOVE:
            {
                
                // Item move. The slot entities at both ends of the move are looked up through the
                // outfit container. The GET_OCSLOT event takes location, list type and slot number
                // in slots 0–2 and returns the entity in slot 0, or null.
                sP_CL2FE_REQ_ITEM_MOVE sPacket = data.GetStructT<sP_CL2FE_REQ_ITEM_MOVE>();
                sP_FE2CL_PC_ITEM_MOVE_SUCC movePacket = default(sP_FE2CL_PC_ITEM_MOVE_SUCC);
                movePacket.eFrom = sPacket.eFrom;
                movePacket.eTo = sPacket.eTo;
                movePacket.iFromSlotNum = sPacket.iFromSlotNum;
                movePacket.iToSlotNum = sPacket.iToSlotNum;

                CnEvent swapCheck = new CnEvent((int)CnDefine.ENTITY_TYPE.OUTFIT_CONTAINER,
                                                (int)CnDefine.OCONTAINER.OCONTAINER_GET_OCSLOT, 0);
                swapCheck[0] = movePacket.eFrom;
                swapCheck[1] = (int)CnDefine.OCONTAINER_TYPE.INVENTORY_LIST;
                swapCheck[2] = movePacket.iFromSlotNum;
                CnEvent.SendEvent(swapCheck);

                // Holds the entity at the source location (eFrom, iFromSlotNum).
                OCSlotEntity fromInventory = null;
                if (swapCheck[0] != null) {
                    fromInventory = (OCSlotEntity)swapCheck[0];
                }

                swapCheck = new CnEvent((int)CnDefine.ENTITY_TYPE.OUTFIT_CONTAINER,
                                                (int)CnDefine.OCONTAINER.OCONTAINER_GET_OCSLOT, 0);
                swapCheck[0] = movePacket.eTo;
                swapCheck[1] = (int)CnDefine.OCONTAINER_TYPE.INVENTORY_LIST;
                swapCheck[2] = movePacket.iToSlotNum;
                CnEvent.SendEvent(swapCheck);

                // Holds the entity at the destination location (eTo, iToSlotNum).
                OCSlotEntity fromToolbar = null;
                if (swapCheck[0] != null) {
                    fromToolbar = (OCSlotEntity)swapCheck[0];
                }

                // Tutorial steps are checked only for moves into location 0 whose destination
                // lookup succeeded. From location 1, the destination slot picks the step: 0 for
                // weapon, 7 for belt, 4 for swig. From location 0, any move touching slot 0 counts
                // as a weapon swap.
                if (movePacket.eTo == 0 && fromToolbar != null) {
                    // Equip weapon
                    if (fromInventory != null && movePacket.eFrom == 1 && movePacket.iToSlotNum == 0) {
                        SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_EQUIP_WEAPON);
                    }
                    // Equip attachment
                    if (fromInventory != null && movePacket.eFrom == 1 && movePacket.iToSlotNum == 7) {
                        SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_EQUIP_BELT);
                    }
                    // Equip Swig of Awesome
                    if (fromInventory != null && movePacket.eFrom == 1 && movePacket.iToSlotNum == 4) {
                        SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_QUAFF_SWIG);
                    }
                    // Swap
                    if (fromInventory != null && movePacket.eFrom == 0) {
                        if (movePacket.iToSlotNum == 0 || movePacket.iFromSlotNum == 0) {
                            SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_SWAP_WEAPON);
                        }
                    }
                }

                // The reply reports the two items crossed over: FromSlotItem takes what the
                // destination slot held, and ToSlotItem what the source slot held. A failed lookup
                // becomes an all-zero item.
                if (fromToolbar != null) {
                    movePacket.FromSlotItem.iID = (short)fromToolbar.Item.iItemTableID;
                    movePacket.FromSlotItem.iOpt = fromToolbar.Item.iItemOpt;
                    movePacket.FromSlotItem.iType = (short)fromToolbar.Item.iItemType;
                } else {
                    movePacket.FromSlotItem.iID = (int)0;
                    movePacket.FromSlotItem.iOpt = (int)0;
                    movePacket.FromSlotItem.iType = (short)0;
                }
                if (fromInventory != null) {
                    movePacket.ToSlotItem.iID = (short)fromInventory.Item.iItemTableID;
                    movePacket.ToSlotItem.iOpt = fromInventory.Item.iItemOpt;
                    movePacket.ToSlotItem.iType = (short)fromInventory.Item.iItemType;
                } else {
                    movePacket.ToSlotItem.iID = (int)0;
                    movePacket.ToSlotItem.iOpt = (int)0;
                    movePacket.ToSlotItem.iType = (short)0;
                }
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_PC_ITEM_MOVE_SUCC)),
                    (int)PACKET_ID.P_FE2CL_PC_ITEM_MOVE_SUCC, movePacket);
                break;
            }
            // Task start and end are each reported to the tutorial first, then answered with a
            // success reply echoing the task number.
            case (int)PACKET_ID.P_CL2FE_REQ_PC_TASK_START:
            {
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_START_MTASK);
                sP_CL2FE_REQ_PC_TASK_START sPacket = data.GetStructT<sP_CL2FE_REQ_PC_TASK_START>();
                sP_FE2CL_REP_PC_TASK_START_SUCC pPacket = default(sP_FE2CL_REP_PC_TASK_START_SUCC);
                pPacket.iTaskNum = sPacket.iTaskNum;
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_TASK_START_SUCC)),
                    (int)PACKET_ID.P_FE2CL_REP_PC_TASK_START_SUCC, pPacket);
                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_TASK_END:
            {
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_END_MTASK);
                sP_CL2FE_REQ_PC_TASK_END sPacket = data.GetStructT<sP_CL2FE_REQ_PC_TASK_END>();
                sP_FE2CL_REP_PC_TASK_END_SUCC pPacket = default(sP_FE2CL_REP_PC_TASK_END_SUCC);
                pPacket.iTaskNum = sPacket.iTaskNum;
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_TASK_END_SUCC)),
                    (int)PACKET_ID.P_FE2CL_REP_PC_TASK_END_SUCC, pPacket);
                break;
            }
            // Nano equip echoes nano ID and slot. If the slot being filled is the currently active
            // nano slot, the reply flags that nano as deactivated.
            case (int)PACKET_ID.P_CL2FE_REQ_NANO_EQUIP:
                {
                    Component player = (Component)UserContainer.GetPlayer();
                    player.GetComponent(typeof(cnOwnAvatarStatus));
                    player.GetComponent(typeof(NanoContainer));
                    cnAvatarStatus cnStatus = player.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

                    sP_CL2FE_REQ_NANO_EQUIP sPacket = data.GetStructT<sP_CL2FE_REQ_NANO_EQUIP>();

                    sP_FE2CL_REP_NANO_EQUIP_SUCC nmPacket = default(sP_FE2CL_REP_NANO_EQUIP_SUCC);
                    nmPacket.iNanoID = sPacket.iNanoID;
                    nmPacket.iNanoSlotNum = sPacket.iNanoSlotNum;
                    if (cnStatus.iCurActiveNanoSlot == nmPacket.iNanoSlotNum) {
                        nmPacket.bNanoDeactive = 1;
                    } else {
                        nmPacket.bNanoDeactive = 0;
                    }

                    SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_NANO_EQUIP_SUCC)),
                        (int)PACKET_ID.P_FE2CL_REP_NANO_EQUIP_SUCC, nmPacket);
                    SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_EQUIP_NANO);
                    break;
                }
            // Same rule as equip: unequipping from the active slot sets bNanoDeactive.
            case (int)PACKET_ID.P_CL2FE_REQ_NANO_UNEQUIP:
                {
                    Component player = (Component)UserContainer.GetPlayer();
                    player.GetComponent(typeof(cnOwnAvatarStatus));
                    player.GetComponent(typeof(NanoContainer));
                    cnAvatarStatus cnStatus = player.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

                    sP_CL2FE_REQ_NANO_UNEQUIP sPacket = data.GetStructT<sP_CL2FE_REQ_NANO_UNEQUIP>();

                    sP_FE2CL_REP_NANO_UNEQUIP_SUCC unmPacket = default(sP_FE2CL_REP_NANO_UNEQUIP_SUCC);
                    unmPacket.iNanoSlotNum = sPacket.iNanoSlotNum;
                    if (cnStatus.iCurActiveNanoSlot == unmPacket.iNanoSlotNum) {
                        unmPacket.bNanoDeactive = 1;
                    } else {
                        unmPacket.bNanoDeactive = 0;
                    }

                    SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_NANO_UNEQUIP_SUCC)),
                        (int)PACKET_ID.P_FE2CL_REP_NANO_UNEQUIP_SUCC, unmPacket);
                    SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_UNEQUIP_NANO);
                    break;
                }
            // Activation echoes the requested slot as the active one and sets the added-buff field
            // to the base eCSTB value.
            case (int)PACKET_ID.P_CL2FE_REQ_NANO_ACTIVE:
                {
                    sP_CL2FE_REQ_NANO_ACTIVE sPacket = data.GetStructT<sP_CL2FE_REQ_NANO_ACTIVE>();

                    sP_FE2CL_REP_NANO_ACTIVE_SUCC nacPacket = default(sP_FE2CL_REP_NANO_ACTIVE_SUCC);
                    nacPacket.iActiveNanoSlotNum = sPacket.iNanoSlotNum;
                    nacPacket.eCSTB___Add = (int)eCSTB.eCSTB___;

                    SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_NANO_ACTIVE_SUCC)),
                        (int)PACKET_ID.P_FE2CL_REP_NANO_ACTIVE_SUCC, nacPacket);
                    SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_ACTIVE_NANO);

                    break;
                }
            // Tune is answered with success. Fusion matter is reported at its current value, the
            // tune ID becomes the skill ID, and all ten item slot entries are -1.
            case (int)PACKET_ID.P_CL2FE_REQ_NANO_TUNE:
                {
                    Component player = (Component)UserContainer.GetPlayer();
                    cnOwnAvatarStatus ownAvatarStatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

                    sP_CL2FE_REQ_NANO_TUNE sPacket = data.GetStructT<sP_CL2FE_REQ_NANO_TUNE>();

                    sP_FE2CL_REP_NANO_TUNE_SUCC ntSuccPacket = default(sP_FE2CL_REP_NANO_TUNE_SUCC);
                    ntSuccPacket.iPC_FusionMatter = ownAvatarStatus.iFusionMatter;
                    ntSuccPacket.iNanoID = sPacket.iNanoID;
                    ntSuccPacket.iSkillID = sPacket.iTuneID;
                    ntSuccPacket.aiItemSlotNum = new int[10];
                    for (int i = 0; i < 10; i++)
                    {
                        ntSuccPacket.aiItemSlotNum[i] = -1;
                    }

                    SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_NANO_TUNE_SUCC)),
                        (int)PACKET_ID.P_FE2CL_REP_NANO_TUNE_SUCC, ntSuccPacket);
                    break;
                }
            case (int)PACKET_ID.P_CL2FE_REQ_NANO_SKILL_USE:
                {
                    Transform player = UserContainer.GetPlayer();
                    player.GetComponent(typeof(cnOwnAvatarStatus));
                    NanoContainer nanoContainer = player.GetComponent(typeof(NanoContainer)) as NanoContainer;
                    Status pcStatus = player.GetComponent(typeof(Status)) as Status;

                    sP_CL2FE_REQ_NANO_SKILL_USE sPacket = data.GetStructT<sP_CL2FE_REQ_NANO_SKILL_USE>();

                    sP_FE2CL_NANO_SKILL_USE_SUCC nsPacket = default(sP_FE2CL_NANO_SKILL_USE_SUCC);
                    nsPacket.iPC_ID = pcStatus.iID;
                    nsPacket.iBulletID = sPacket.iBulletID;
                    // The skill used is the one held by the player's NanoContainer, not one from
                    // the request. Its type comes from the skill table when the ID is positive,
                    // and is NONE otherwise.
                    int nanoSkillId = nanoContainer.m_iNanoSkill;
                    nsPacket.iSkillID = (short)nanoSkillId;
                    Logger.LogWarning(string.Format("sP_FE2CL_NANO_SKILL_USE_SUCC iPC_ID:{0} iBulletID:{1} iNanoSkill:{2} ", nsPacket.iPC_ID, nsPacket.iBulletID, nanoSkillId));
                    if (nanoSkillId > 0) {
                        SkillElement pSkillTable = (SkillElement)TableContainer.GetTableData((int)TABLETYPE_DEF.SKILLTABLE, 0, nanoSkillId);
                        nsPacket.eST = pSkillTable.m_iSkillType;
                    }
                    else {
                        nsPacket.eST = (int)eST.NONE;
                    }

                    nsPacket.iTargetCnt = sPacket.iTargetCnt;
                    nsPacket.iArg1 = sPacket.iArg1;
                    nsPacket.iArg2 = sPacket.iArg2;
                    nsPacket.iArg3 = sPacket.iArg3;
                    nsPacket.iNanoID = (short)nanoContainer.m_iNanoID;
                    // Nano stamina is the active nano's HP minus 20, floored at 50, so 100 becomes
                    // 80 and 60 becomes 50. With no nano out, the field keeps its default of 0.
                    if (nanoContainer.m_pCurNano != null) {
                        Status nanoStatus = nanoContainer.m_pCurNano.GetComponent(typeof(Status)) as Status;
                        nsPacket.iNanoStamina = (short)(nanoStatus.iCurHP - 20);
                        if (nsPacket.iNanoStamina < 50) {
                            nsPacket.iNanoStamina = 50;
                        }
                    }

                    // Attack-type skills answer each requested target with a zero-damage result
                    // carrying the slow condition and the NPC's unchanged HP. Target IDs are read
                    // as for weapon attacks, four bytes each after the request struct.
                    if (nsPacket.eST == (int)eST.ATTACK) {
                        csSocketData nsData = new csSocketData();
                        nsData.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_NANO_SKILL_USE_SUCC)) + Marshal.SizeOf(typeof(sSkillResult_Damage_N_Debuff)) * sPacket.iTargetCnt, (int)PACKET_ID.P_FE2CL_NANO_SKILL_USE_SUCC);
                        nsData.SetStruct(nsPacket, 0);

                        for (int i = 0; i < sPacket.iTargetCnt; i++) {
                            sSkillResult_Damage_N_Debuff rPacket = default(sSkillResult_Damage_N_Debuff);
                            int targetID = data.GetStructT<int>(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE)) + 4 * i);

                            Transform npc = NpcContainer.SearchNpc(targetID);

                            rPacket.eCT = 2;
                            rPacket.iID = targetID;
                            rPacket.iDamage = 0;
                            rPacket.bProtected = 0;
                            rPacket.iConditionBitFlag = (int)eCSTB.ECSB_SLOW;
                            Status npcStatus = npc.GetComponent(typeof(Status)) as Status;
                            rPacket.iHP = npcStatus.iCurHP;
                            SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_NPC_ATTACK);

                            // Because damage is zero here, a reward is sent only for a target
                            // whose HP was already zero or less.
                            if (rPacket.iHP <= 0) {
                                rPacket.iHP = 0;
                                SendReward();
                            }

                            nsData.SetStruct(rPacket, Marshal.SizeOf(typeof(sP_FE2CL_NANO_SKILL_USE_SUCC)) + Marshal.SizeOf(typeof(sSkillResult_Damage_N_Debuff)) * i);
                        }

                        CnEvent myEvent1 = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL_USE_PROCESSPACKET);
                        myEvent1[0] = nsData;
                        CnEvent.SendEvent(myEvent1);
                    } else if (nsPacket.eST == (int)eST.HEAL) {
                        sPacket.iTargetCnt = 1;
                        csSocketData nsData = new csSocketData();
                        nsData.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_NANO_SKILL_USE_SUCC)) + Marshal.SizeOf(typeof(sSkillResult_Heal_HP)) * sPacket.iTargetCnt, (int)PACKET_ID.P_FE2CL_NANO_SKILL_USE_SUCC);
                        nsData.SetStruct(nsPacket, 0);

                        sSkillResult_Heal_HP rPacket = default(sSkillResult_Heal_HP);
                        Status pStatus = player.GetComponent(typeof(Status)) as Status;
                        rPacket.eCT = 1;
                        rPacket.iID = pStatus.iID;
                        rPacket.iHealHP = 100;
                        // HP rises by 100, with a fixed cap of 1000: 950 gives 1050, which is
                        // reported as 1000.
                        rPacket.iHP = pStatus.iCurHP + 100;
                        if (rPacket.iHP > 1000) {
                            rPacket.iHP = 1000;
                        }

                        nsData.SetStruct(rPacket, Marshal.SizeOf(typeof(sP_FE2CL_NANO_SKILL_USE_SUCC)));

                        CnEvent myEvent1 = new CnEvent((int)CnDefine.ENTITY_TYPE.VBUTTON, (int)CnDefine.VBUTTON.VBTN_GENERAL_USE_PROCESSPACKET);
                        myEvent1[0] = nsData;
                        CnEvent.SendEvent(myEvent1);
                    }
                    // The power-use tutorial event is sent for every skill type, including types
                    // that sent no reply packet above.
                    SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_USE_NANO_POWER);

                    break;
                }
            case (int)PACKET_ID.P_CL2FE_REQ_END_NANO_TUNE:
            {
                // Ending a nano tune is answered with a task-stop failure carrying error code 1.
                sP_FE2CL_REP_PC_TASK_STOP_FAIL pPacket = default(sP_FE2CL_REP_PC_TASK_STOP_FAIL);
                    pPacket.iErrorCode = 1;
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_TASK_STOP_FAIL)),
                    (int)PACKET_ID.P_FE2CL_REP_PC_TASK_STOP_FAIL, pPacket);
                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_CHARGE_NANO_STAMINA:
            {
                Transform player = UserContainer.GetPlayer();
                cnOwnAvatarStatus ownAvatarStatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
                NanoContainer nanoContainer = player.GetComponent(typeof(NanoContainer)) as NanoContainer;

                sP_FE2CL_REP_CHARGE_NANO_STAMINA cnPacket = default(sP_FE2CL_REP_CHARGE_NANO_STAMINA);
                // Recharging needs a nano out, since m_pCurNano is dereferenced directly. It sets
                // that nano's stamina to its max HP.
                Status nanoStatus = nanoContainer.m_pCurNano.GetComponent(typeof(Status)) as Status;
                cnPacket.iNanoID = (short)nanoStatus.iID;
                cnPacket.iNanoStamina = (short)nanoStatus.iMaxHP;
                // Nano battery drops by 20, floored at 0: 50 gives 30 and 15 gives 0.
                cnPacket.iBatteryN = ownAvatarStatus.iBatteryNano - 20;
                if (cnPacket.iBatteryN < 0) {
                    cnPacket.iBatteryN = 0;
                }

                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_CHARGE_NANO_STAMINA)),
                           (int)PACKET_ID.P_FE2CL_REP_CHARGE_NANO_STAMINA, cnPacket);

                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_NANO_BATTERY);
                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_KILL_QUEST_NPCs:
            {
                sP_CL2FE_REQ_PC_KILL_QUEST_NPCs sPacket = data.GetStructT<sP_CL2FE_REQ_PC_KILL_QUEST_NPCs>();

                // The NPC's unique ID is the int that follows the request struct.
                int npcUID = data.GetStructT<int>(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_KILL_QUEST_NPCs)));

                sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC qPacket = default(sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC);

                Transform npc = NpcContainer.SearchNpc(npcUID);
                // The reply carries the found NPC's table ID, or the fixed ID 2676 when no NPC
                // with that unique ID is found.
                if (npc != null) {
                    Status npcStatus = npc.GetComponent(typeof(Status)) as Status;
                    qPacket.iNPCID = npcStatus.iTableID;
                } else {
                    qPacket.iNPCID = 2676;
                }

                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC)),
                    (int)PACKET_ID.P_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC, qPacket);
                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_VENDOR_ITEM_BUY:
            {
                cnOwnAvatarStatus ownAvatarStatus = ((Component)UserContainer.GetPlayer()).GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

                sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY sPacket = data.GetStructT<sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY>();

                sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC vbsPacket = default(sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC);
                // Buying is answered with success: taros are reported 10 lower, and the requested
                // item and inventory slot are echoed back.
                vbsPacket.iCandy = ownAvatarStatus.iTaros - 10;
                vbsPacket.iInvenSlotNum = sPacket.iInvenSlotNum;
                vbsPacket.Item.iID = sPacket.Item.iID;
                vbsPacket.Item.iType = sPacket.Item.iType;
                vbsPacket.Item.iOpt = sPacket.Item.iOpt;

                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC)),
                           (int)PACKET_ID.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC, vbsPacket);
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_BUY_WEAPON);
                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_VENDOR_ITEM_SELL:
            {
                // Selling is refused with error code 0.
                sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL vsfPacket = default(sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL);
                    vsfPacket.iErrorCode = 0;
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL)),
                           (int)PACKET_ID.P_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL, vsfPacket);
                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY:
            {
                // Buy-back is refused with error code 0.
                sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL virboPacket = default(sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL);
                    virboPacket.iErrorCode = 0;
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL)),
                           (int)PACKET_ID.P_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL, virboPacket);
                break;
            }
            // Both restore-give requests are accepted with no reply.
            case (int)PACKET_ID.P_CL2FE_RESTORE_GIVE_NANO:
            
            case (int)PACKET_ID.P_CL2FE_RESTORE_GIVE_ITEM:
                {
                    break;
                }
            case (int)PACKET_ID.P_CL2FE_REQ_COMBAT_BEGIN:
                {
                    // While this flag is set, Update skips the regeneration tick; combat end
                    // clears it.
                    bCombatMode = true;
                    break;
                }
            case (int)PACKET_ID.P_CL2FE_REQ_COMBAT_END:
                {
                    bCombatMode = false;
                    break;
                }
            // Both attack requests are passed to the tutorial manager unanswered.
            case (int)PACKET_ID.P_CL2FE_REQ_ATTACK_NPCs:
            case (int)PACKET_ID.P_CL2FE_REQ_PC_ATTACK_CHARACTERs:
                {
                    SendProcessPacket(data);
                    break;
                }
            case (int)PACKET_ID.P_CL2FE_TUTORIAL_HELP_REQ:
            {
                // Help requests go to the tutorial manager first, then the close-help step is
                // reported.
                SendProcessPacket(data);
                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_CLOSE_HELP);
                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_DOT_DAMAGE_ONOFF:
            {
                // Stores the requested flag and restarts the poison timer, so the first poison
                // tick comes two seconds later.
                iDotFlag = data.GetStructT<sP_CL2FE_DOT_DAMAGE_ONOFF>().iFlag;
                fDotTimer = Time.time;
                Component player = (Component)UserContainer.GetPlayer();
                Status pcStatus = player.GetComponent(typeof(Status)) as Status;

                sP_FE2CL_PC_BUFF_UPDATE pBU = default(sP_FE2CL_PC_BUFF_UPDATE);
                // The buff update uses eTBU 1 with the poison flag when turning on, and eTBU 2
                // with no flags otherwise. Both use a time limit of 2 and value 0.
                if (iDotFlag == 1)
                {
                    pBU.eTBU = 1;
                    pBU.iConditionBitFlag = (int)eCSTB.ECSB_POISON;
                }
                else
                {
                    pBU.eTBU = 2;
                    pBU.iConditionBitFlag = 0;
                }
                pBU.eTBT = (int)eCSTB.TIME;
                pBU.eCSTB = (int)eCSTB.eCSTB___Poison;
                pBU.TimeBuff = new sTimeBuff();
                pBU.TimeBuff.iTimeLimit = 2;
                pBU.TimeBuff.iValue = 0;

                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_PC_BUFF_UPDATE)),
                    (int)PACKET_ID.P_FE2CL_PC_BUFF_UPDATE, pBU);

                break;
            }
            case (int)PACKET_ID.P_CL2FE_REQ_PC_WARP_USE_NPC:
            {
                Component p = UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus)) as Component;
                cnOwnAvatarStatus ownAvatarStatus = p as cnOwnAvatarStatus;
                sP_CL2FE_REQ_PC_WARP_USE_NPC Packet = data.GetStructT<sP_CL2FE_REQ_PC_WARP_USE_NPC>();
                // The warp request's ID selects a warp table entry whose target coordinates become
                // the reply position.
                WarpElement warpData = (WarpElement)TableContainer.GetTableData((int)(TABLETYPE_DEF.WARPTABLE), 1, Packet.iWarpID);

                sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC pak = default(sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC);
                pak.iX = warpData.m_iToX;
                pak.iY = warpData.m_iToY;
                pak.iZ = warpData.m_iToZ;
                // Taros are reported unchanged, with an empty item in slot 0, and the warp step is
                // then reported to the tutorial.
                pak.iCandy = ownAvatarStatus.iTaros;
                pak.iItemSlotNum = 0;
                pak.Item = new sItemBase();
                SendPacket(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC)),
                    (int)PACKET_ID.P_FE2CL_REP_PC_WARP_USE_NPC_SUCC, pak);

                SendTutorialEvent((int)CnDefine.VBUTTON_TUTORIAL_MGR.VBTN_TUTORIAL_MGR_USE_WARP);
                break;                
            }
            default: {
                break;
            }
            
        }
    }
}
