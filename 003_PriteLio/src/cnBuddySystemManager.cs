/*
 * Keeps the client's 50-slot buddy list and handles the server's buddy, group-chat and warp
 * replies. Awake fills a handler table indexed by FuncType, and ReceiveEvent calls the entry
 * picked by each event's FuncNumber. Most handlers read a reply struct from the event's first
 * socket data, update m_sBuddyList, and then show a message box, write to the chat window in
 * pGUIChat, or send a packet back. Update polls buddy state every 10 seconds while the chat filter
 * is TabName[2], ticks the warp cooldown, and ends a warp wait after 5 seconds. One-shot flags
 * link calls: SetRemoveBuddy makes the next block reply send a removal, and OnBuddyWarpToGroup
 * makes the next same-shard warp reply skip leaving the group.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

[Serializable]
public class cnBuddySystemManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by the server's buddy slot number. A slot with iPCUID 0 counts as empty, both in the
    /// recount at the end of func_FE2CL_PC_BUDDYLIST_INFO_SUCC and in IsBlockedU.
    /// </summary>
    public sBuddyBaseInfo[] m_sBuddyList = new sBuddyBaseInfo[50];
    /// <summary>
    /// Written from the other-shard warp reply. Nothing shown here reads it.
    /// </summary>
    public int m_iChannelNum;
    /// <summary>
    /// Rebuilt by counting occupied slots after each list-info reply. It is also raised by one on
    /// an accepted buddy and cleared by InitList. Update sends no state polls while it is 0.
    /// </summary>
    public int m_iBuddyListNum;
    /// <summary>
    /// Counted down by Update by one roughly every second while above 0, and mirrored to pGUIChat
    /// after each step, so it reads as seconds left.
    /// </summary>
    public int m_iBuddyWarpCooltime;

    /// <summary>
    /// Each member's numeric value is the index ReceiveEvent uses into arrayCallFunc, so reordering
    /// members changes which handler an event number reaches. Max only sizes the table.
    /// </summary>
    public enum FuncType
    {
        FE2CL_PC_BUDDY_WARP_OTHER_SHARD_SUCC, // 다른 샤드에서 접속 유저 위치로 번개
        FE2CL_PC_BUDDYLIST_INFO_SUCC, // 친구 정보 활성화
        FE2CL_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC, // 친구 간단채팅 
        FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_SUCC, // 친구 일반채팅 성공
        FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_FAIL, // 친구 일반채팅 실패
        FE2CL_SET_BUDDY_BLOCK_SUCC, // 친구 지역 차단
        FE2CL_REMOVE_BUDDY_SUCC, // 친구 삭제
        FE2CL_GET_BUDDY_STYLE_SUCC, // 친구 얼굴정보
        FE2CL_GET_BUDDY_STATE_SUCC, // 친구 상태
        FE2CL_REQUEST_MAKE_BUDDY_SUCC, // 친구추가 성공
        FE2CL_ACCEPT_MAKE_BUDDY_SUCC, // 친구추가 수락 성공
        FE2CL_ACCEPT_MAKE_BUDDY_FAIL, // 친구추가 수락 실패
        FE2CL_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER, // 친구추가요청 수락자에게 보낸 패킷
        FE2CL_REQUEST_MAKE_BUDDY_FAIL, // 친구추가 요청 실패
        FE2CL_GET_BUDDY_STATE_FAIL, // 친구 상태 가져오기 실패
        FE2CL_REMOVE_BUDDY_FAIL, // 친구 삭제 실패
        FE2CL_SET_PC_BLOCK_SUCC, // 친구 클라 차단 성공
        FE2CL_PC_BUDDY_WARP_FAIL, // 친구 번개 실패
        FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC, // 그룹원 간단채팅
        FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC, // 그룹원 일반채팅
        FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_FAIL, // 그룹원 간단채팅 실패
        FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_FAIL, // 그룹원 일반채팅 실패
        FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_SUCC, // 임의원 간단채팅 성공
        FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_SUCC, // 임의원 일반채팅 성공
        FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_FAIL, // 임의원 간단채팅 실패
        FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_FAIL, // 임의원 일반채팅 실패
        P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC, // 신규 친구 찾을 패킷
        P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL, // 신규 친구 못찾을 패킷
        P_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL, // 친구 추가 수락 실패 패킷
        P_FE2CL_REP_PC_BUDDY_WARP_SAME_SHARD_SUCC, // 같은 샤드 접속 유저 위치로 번개
        OnBuddyWarpToGroup, //파티 합류를 위한 번개
        SetRemoveBuddy, //친구 삭제 지정 

        Max,
    }
    public delegate void ManagerFunc(CnEvent myEvent);
    /// <summary>
    /// Every slot from 0 to Max-1 is filled in Awake. An event must not reach ReceiveEvent before
    /// Awake has run.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
	public PriteLioChat pGUIChat;

    public enum NumDef
    {
        /// <summary>
        /// Equals the 50 used for the list size and the hard-coded loops in this class.
        /// </summary>
        Buddy_Number_Max = 50,
    }

    public static string OwnName = "BuddyManager";

    void Awake()
    {
        arrayCallFunc[(int)FuncType.FE2CL_PC_BUDDY_WARP_OTHER_SHARD_SUCC] = new ManagerFunc(func_FE2CL_PC_BUDDY_WARP_OTHER_SHARD_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_PC_BUDDYLIST_INFO_SUCC] = new ManagerFunc(func_FE2CL_PC_BUDDYLIST_INFO_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC] = new ManagerFunc(func_FE2CL_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_SUCC] = new ManagerFunc(func_FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_FAIL] = new ManagerFunc(func_FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_SET_BUDDY_BLOCK_SUCC] = new ManagerFunc(func_FE2CL_SET_BUDDY_BLOCK_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_REMOVE_BUDDY_SUCC] = new ManagerFunc(func_FE2CL_REMOVE_BUDDY_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_GET_BUDDY_STYLE_SUCC] = new ManagerFunc(func_FE2CL_GET_BUDDY_STYLE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_GET_BUDDY_STATE_SUCC] = new ManagerFunc(func_FE2CL_GET_BUDDY_STATE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_REQUEST_MAKE_BUDDY_SUCC] = new ManagerFunc(func_FE2CL_REQUEST_MAKE_BUDDY_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_ACCEPT_MAKE_BUDDY_SUCC] = new ManagerFunc(func_FE2CL_ACCEPT_MAKE_BUDDY_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_ACCEPT_MAKE_BUDDY_FAIL] = new ManagerFunc(func_FE2CL_ACCEPT_MAKE_BUDDY_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER] = new ManagerFunc(func_FE2CL_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER);
        arrayCallFunc[(int)FuncType.FE2CL_REQUEST_MAKE_BUDDY_FAIL] = new ManagerFunc(func_FE2CL_REQUEST_MAKE_BUDDY_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_GET_BUDDY_STATE_FAIL] = new ManagerFunc(func_FE2CL_GET_BUDDY_STATE_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_REMOVE_BUDDY_FAIL] = new ManagerFunc(func_FE2CL_REMOVE_BUDDY_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_SET_PC_BLOCK_SUCC] = new ManagerFunc(func_FE2CL_SET_PC_BLOCK_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_PC_BUDDY_WARP_FAIL] = new ManagerFunc(func_FE2CL_PC_BUDDY_WARP_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC] = new ManagerFunc(func_FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC] = new ManagerFunc(func_FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_FAIL] = new ManagerFunc(func_FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_FAIL] = new ManagerFunc(func_FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_SUCC] = new ManagerFunc(func_FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_SUCC] = new ManagerFunc(func_FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_SUCC);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_FAIL] = new ManagerFunc(func_FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_FAIL);
        arrayCallFunc[(int)FuncType.FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_FAIL] = new ManagerFunc(func_FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_FAIL);
        arrayCallFunc[(int)FuncType.P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC] = new ManagerFunc(func_P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC);
        arrayCallFunc[(int)FuncType.P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL] = new ManagerFunc(func_P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL);
        arrayCallFunc[(int)FuncType.P_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL] = new ManagerFunc(func_P_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL);
        arrayCallFunc[(int)FuncType.P_FE2CL_REP_PC_BUDDY_WARP_SAME_SHARD_SUCC] = new ManagerFunc(func_P_FE2CL_REP_PC_BUDDY_WARP_SAME_SHARD_SUCC);
        arrayCallFunc[(int)FuncType.SetRemoveBuddy] = new ManagerFunc(func_SetRemoveBuddy);
        arrayCallFunc[(int)FuncType.OnBuddyWarpToGroup] = new ManagerFunc(func_OnBuddyWarpToGroup);
        
        // Also caches the character selection mode object, which the other-shard warp handler
        // restarts after switching shards.
        m_iBuddyListNum = 0;
        charSelectionMode = UnityEngine.Object.FindObjectOfType(typeof(CnCharSelectionMode)) as CnCharSelectionMode;
        bBuddyWarpToGroup = false;
    }

    /// <summary>
    /// Arms the flag that makes the next same-shard warp success return early instead of leaving
    /// the group.
    /// </summary>
    void func_OnBuddyWarpToGroup(CnEvent myEvent)
    {
        bBuddyWarpToGroup = true;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        fTime = Time.realtimeSinceStartup;        
		// fRefreshTime moves forward every 10 seconds while this tab is shown, even when no poll
		// is sent, so adding the first buddy waits for the next 10-second mark.
		if (pGUIChat && pGUIChat.SendFilter == pGUIChat.TabName[2] && fTime - fRefreshTime > 10.0f)
		{
			fRefreshTime = fTime;
			if (m_iBuddyListNum > 0)
			{
				sP_CL2FE_REQ_GET_BUDDY_STATE rData;
				rData = new sP_CL2FE_REQ_GET_BUDDY_STATE();
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_GET_BUDDY_STATE)), (int)PACKET_ID.GET_BUDDY_STATE, rData);
			}
		}

        if (m_iBuddyWarpCooltime > 0)
        {
            // Uses more than 1.0 second since the last tick rather than a frame count. One step
            // happens per check, so a long stall still removes only one second.
            if (fTime - fCooltimeChk > 1.0f)
            {
                m_iBuddyWarpCooltime--;
                fCooltimeChk = fTime;

                // Assumes pGUIChat is set whenever a cooldown is running, because this line does
                // not check for null.
                pGUIChat.m_iBuddyWarpCoolTime = m_iBuddyWarpCooltime;
            }
        }

        // The wait is ended early by a same-shard success or a warp failure. Otherwise this check
        // ends it after 5 seconds, and the message and sound appear only if the focus-out state is
        // still on. After an other-shard success, which clears focus-out, the timeout passes
        // without a message.
        if (bWarpWaiting && fTime - fWarpWaitStart > 5.0f)
        {
            bWarpWaiting = false;
            if (cnSystemMessageManager.IsFocusOut())
            {
                cnSystemMessageManager.SetFocusOUt(false);
                SoundUtil.Playsound("Action_Failure01");
                PriteLioChat.AddEventString(1, "Buddy warp got no answer from the server. Try again.");
            }
        }
    }

    /// <summary>
    /// Starts the 5-second window that Update checks for a warp reply.
    /// </summary>
    public void BeginWarpWait()
    {
        bWarpWaiting = true;
        fWarpWaitStart = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Pushes the next periodic state poll 10 seconds past the moment of this call.
    /// </summary>
    public void ResetReFreshTime()
    {
        fRefreshTime = Time.realtimeSinceStartup;
    }

    public void SetChatClass( PriteLioChat pClass )
    {
        pGUIChat = pClass;
    }

    private CnCharSelectionMode charSelectionMode = null;

    /// <summary>
    /// Dispatch has no range check: FuncNumber must be between 0 and Max-1.
    /// </summary>
    public void ReceiveEvent(CnEvent myEvent)
    {
        arrayCallFunc[myEvent.FuncNumber](myEvent);
    }

    //
    // receive events
    //

    public void func_P_FE2CL_REP_PC_BUDDY_WARP_SAME_SHARD_SUCC(CnEvent myEvent)
    {
        // A reply arrived, so the Update timeout must not report a missing answer.
        bWarpWaiting = false;

        // When a group-join warp armed the flag, the player stays in the current group. The flag
        // is cleared either way, so it affects only one reply.
        if (bBuddyWarpToGroup)
        {
            bBuddyWarpToGroup = false;
            return;
        }

        bBuddyWarpToGroup = false;

        Logger.Log("CL2FE_GROUP_LEAVE");
        // The group manager is notified before the leave packet is sent.
        CnEvent.SendEvent(new CnEvent(13, (int)cnGroupManager.FuncType.OnBuddyWarpGroupLeave));
        sP_CL2FE_REQ_PC_GROUP_LEAVE rData = new sP_CL2FE_REQ_PC_GROUP_LEAVE();
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GROUP_LEAVE)), (int)PACKET_ID.PC_GROUP_LEAVE, rData);
    }

    public void func_P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC(CnEvent myEvent) // 찾기 성공
    {

        sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC>(0);
        sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY sData = new sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY();
        sData.iBuddyPCUID = rData.iPCUID;

		Component player = UserContainer.GetPlayer();
		Status status = player.GetComponent(typeof(Status)) as Status;
		
        // A search result that is the local player is ignored. Otherwise an unchecked name (flag
        // not 1) is replaced with "Player" plus the PCUID before it is copied into the reply and
        // the prompt. Example: PCUID 1234 shows as "Player 1234".
        if (rData.iPCUID != status.iUniqueID)
        {
            if (rData.iNameCheckFlag != 1)
            {
                rData.szFirstName = "Player";
                rData.szLastName = rData.iPCUID.ToString();
            }

            sData.szFirstName = rData.szFirstName;
            sData.szLastName = rData.szLastName;

            // Buddy requests turned off, or do-not-disturb on, causes an automatic refusal with no
            // prompt.
            if (!cnOption.socialOption.bBuddy || cnOption.socialOption.bDoNotDisturb)
            {
                // 리젝!
                sData.iAcceptFlag = 0;
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY)), (int)PACKET_ID.PC_FIND_NAME_ACCEPT_BUDDY, sData);
            }
            else
            {
                // The box calls back by method name with sData. The two strings must match the
                // private accept and reject methods below.
                priteLioNanocom.SendMessageBox(gameObject, 0, 69, 13, sData, "func_P_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY", "func_P_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY_REJECT", new string[] { rData.szFirstName + " " + rData.szLastName });
            }
        }
    }

    private void func_P_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY(System.Object obj)
    {
        sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY tData = (sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY)obj;
        // Whichever button is pressed, the same prepared reply is sent; only the accept flag
        // differs, 1 here and 0 in the reject callback.
        tData.iAcceptFlag = 1;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY)), (int)PACKET_ID.PC_FIND_NAME_ACCEPT_BUDDY, tData);
    }

    private void func_P_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY_REJECT(System.Object obj)
    {
        sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY tData = (sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY)obj;
        tData.iAcceptFlag = 0;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY)), (int)PACKET_ID.PC_FIND_NAME_ACCEPT_BUDDY, tData);
    }

    public void func_P_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL>(0);
        
        // Server error codes 1 to 6 map to message indexes. Codes 3 and 6 share one index. Any
        // other code leaves 0, and no box is shown.
        int iErrorCodeIndex = 0;

        if (rData.iErrorCode == 1) iErrorCodeIndex = 144;
        if (rData.iErrorCode == 2) iErrorCodeIndex = 104;
        if (rData.iErrorCode == 3) iErrorCodeIndex = 138;
        if (rData.iErrorCode == 4) iErrorCodeIndex = 145;
        if (rData.iErrorCode == 5) iErrorCodeIndex = 146;
        if (rData.iErrorCode == 6) iErrorCodeIndex = 138;

        Component player = UserContainer.GetPlayer();
        Status status = player.GetComponent(typeof(Status)) as Status;

        // Failures that concern the local player, or that have an unmapped code, are not shown.
        if (status.iUniqueID != rData.iPCUID && iErrorCodeIndex > 0)
        {
            if (rData.iNameCheckFlag != 1)
            {
                rData.szFirstName = "Player";
                rData.szLastName = rData.iPCUID.ToString();
            }

            priteLioNanocom.SendMessageBox(gameObject, 0, iErrorCodeIndex, (int)cnNanoMessage.NanoComType.eBtn_OK, null, "", "", new string[] { rData.szFirstName + " " + rData.szLastName });
        }
    }

    public void func_P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL>(0);
        
		// Codes 1 to 5 map to message indexes. Other codes stay 0 and only reach the debug log.
		// Unlike the accept failure, there is no local-player check and no name fallback.
		int iErrorCodeIndex = 0;
        if (rData.iErrorCode == 1) iErrorCodeIndex = 143;
        if (rData.iErrorCode == 2) iErrorCodeIndex = 144;
        if (rData.iErrorCode == 3) iErrorCodeIndex = 145;
        if (rData.iErrorCode == 4) iErrorCodeIndex = 146;
        if (rData.iErrorCode == 5) iErrorCodeIndex = 104;

        UnityEngine.Debug.Log("func_P_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL ------ iErrorCode : " + rData.iErrorCode);

        if (iErrorCodeIndex > 0)
        {
            priteLioNanocom.SendMessageBox(gameObject, 0, iErrorCodeIndex, (int)cnNanoMessage.NanoComType.eBtn_OK, null, "", "", new string[] { rData.szFirstName + " " + rData.szLastName });
        }
    }

    // Utility Functions ////

    private bool IsValidSlot(long iSlot)
    {
        // Valid range is 0 to 49 for the 50-slot list. Example: slot 50 or -1 is rejected.
        return iSlot >= 0 && iSlot < m_sBuddyList.Length;
    }

    /// <summary>
    /// Clears only each slot's PCUID, which is enough to mark it empty. Names, flags and state stay
    /// until a new reply overwrites them.
    /// </summary>
    public void InitList()
    {
        m_iBuddyListNum = 0;
        for (long i = 0; i < 50; i++)
        {
            m_sBuddyList[i].iPCUID = 0;
        }
    }

    private void func_P_CL2FE_REQ_ACCEPT_MAKE_BUDDY(System.Object obj)
    {
        sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY tData = (sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY)obj;
        // Sent unchanged: the prompt's creator already set the accept flag to 1.
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY)), (int)PACKET_ID.ACCEPT_MAKE_BUDDY, tData);
    }

    private void func_P_CL2FE_REQ_ACCEPT_MAKE_BUDDY_REJECT(System.Object obj)
    {
        sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY tData = (sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY)obj;
        tData.iAcceptFlag = 0;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY)), (int)PACKET_ID.ACCEPT_MAKE_BUDDY, tData);
    }

    public void func_FE2CL_PC_BUDDY_WARP_OTHER_SHARD_SUCC(CnEvent myEvent)
    {
        // The focus-out state is cleared at both the start and the end of the shard switch.
        cnSystemMessageManager.SetFocusOUt(false);

        sP_FE2CL_REP_PC_BUDDY_WARP_OTHER_SHARD_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_PC_BUDDY_WARP_OTHER_SHARD_SUCC>(0);

        // The list of events that follows must be sent in this order: clearing events first, then
        // the login event with its flag set to 1, then the shard events carrying rData.iShardNum.
        m_iChannelNum = rData.iChannelNum;

        // 워프 전 이전 샤드와 관련된 것들 지운다

        CnEvent.SendEvent(new CnEvent(5, 7));
        CnEvent.SendEvent(new CnEvent(4, 9));
        CnEvent.SendEvent(new CnEvent(7, 3));
        CnEvent.SendEvent(new CnEvent(6, 3));
        CnEvent.SendEvent(new CnEvent(5, 20));
        CnEvent.SendEvent(new CnEvent(9, 6));
        CnEvent.SendEvent(new CnEvent(13, 19));
        CnEvent.SendEvent(new CnEvent(3, 1));

        CnEvent loginEvent = new CnEvent(2, 0);
        loginEvent[0] = 1;
        CnEvent.SendEvent(loginEvent);
        CnEvent.SendEvent(new CnEvent(2, 3, 8));
        CnEvent shardEvent = new CnEvent(2, 3, 11);
        shardEvent[0] = rData.iShardNum;
        CnEvent.SendEvent(shardEvent);
        CnEvent.SendEvent(new CnEvent(2, 3, 13));

        // Restarts only if a selection mode was found before. It is looked up again so that Play
        // runs on the object currently in the scene.
        if (charSelectionMode)
        {
            charSelectionMode = UnityEngine.Object.FindObjectOfType(typeof(CnCharSelectionMode)) as CnCharSelectionMode;

            if (charSelectionMode) charSelectionMode.Play();
        }

        cnSystemMessageManager.SetFocusOUt(false);
    }

    public void func_FE2CL_PC_BUDDYLIST_INFO_SUCC(CnEvent myEvent)
    {
        csSocketData mySocketData = ((csSocketData)myEvent[0]);

        Logger.Log("BuddyList info succ");
        sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC rData = mySocketData.GetStructT<sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC>(0);

        // The reply is a header followed by iBuddyCnt sBuddyBaseInfo records, placed from slot
        // iListNum onward. Example: iListNum 10 and count 3 fill slots 10 to 12 from byte offsets
        // H, H+R and H+2R, where H and R are the marshalled sizes of the header and a record.
        // Slots outside 0 to 49 are skipped.
        for (int j = 0; j < (long)rData.iBuddyCnt; j++)
        {
            if (IsValidSlot((long)rData.iListNum + j))
            {
                sBuddyBaseInfo stData = mySocketData.GetStructT<sBuddyBaseInfo>(Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC)) + Marshal.SizeOf(typeof(sBuddyBaseInfo)) * j);
                
				// The old slot value is kept so an online or offline change can be detected after
				// the overwrite.
				sBuddyBaseInfo oldData = m_sBuddyList[(int)rData.iListNum + j];
                m_sBuddyList[(int)rData.iListNum + j] = stData;

	            // Creates a chat history for every received PCUID, including 0 for an empty
	            // record.
	            if (pGUIChat.m_sBuddyChatStrings.ContainsKey(stData.iPCUID) == false)
	            {
	                pGUIChat.m_sBuddyChatStrings[stData.iPCUID] = new System.Collections.ArrayList();
	            }

                // Announces only a state change of the same buddy in the same slot, and only when
                // that buddy is not blocked. A slot that changes owner produces no message.
                if (stData.iPCUID > 0 && oldData.iPCUID == stData.iPCUID && oldData.iPCState != stData.iPCState && stData.bBlocked == 0)
                {
                    string str = stData.szFirstName + " " + stData.szLastName;
                    if (oldData.iNameCheckFlag != 1)
                    {
                        // The fallback name depends on the old record's name-check flag, not the
                        // new one's.
                        str = "Player " + oldData.iPCUID;
                    }
                    PriteLioChat.AddEventString((int)PriteLioChat.eChatType.SystemMessage, str + " is now " + (stData.iPCState > 0 ? "online" : "offline") + ".");
                }
            }
        }

        int iNum = 0;
        // Counts all 50 slots, not just those in this reply, so a partial reply still gives the
        // full total.
        for (int i = 0; i < m_sBuddyList.Length; i++)
        {
            if (m_sBuddyList[i].iPCUID != 0)
            {
                iNum++;
            }
        }
        m_iBuddyListNum = iNum;
    }

    public void func_FE2CL_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC>(0);
        pGUIChat.ReceiveBuddyMenuChat(rData);
    }
    public void func_FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_FAIL>(0);

        int iErrorCode = 0;
        // Server codes 5, 3 and 2 map to message indexes. Other codes show no box, but the failure
        // is still passed to the chat window below.
        if (rData.iErrorCode == 5) iErrorCode = 135;
        else if (rData.iErrorCode == 3) iErrorCode = 136;
        else if (rData.iErrorCode == 2) iErrorCode = 137;

        if(iErrorCode > 0) 
        {
            // The name comes from the slot in pGUIChat.iSendIndex, which is taken to be the buddy
            // the failed message went to.
            if(m_sBuddyList[pGUIChat.iSendIndex].iNameCheckFlag != 1) priteLioNanocom.SendMessageBox(gameObject, 0, iErrorCode, (int)cnNanoMessage.NanoComType.eBtn_OK, null, "", "", new string[] { TextManager.GetStr("Player") +" "+ m_sBuddyList[pGUIChat.iSendIndex].iPCUID.ToString() });
            else
                priteLioNanocom.SendMessageBox(gameObject, 0, iErrorCode, (int)cnNanoMessage.NanoComType.eBtn_OK, null, "", "", new string[] { m_sBuddyList[pGUIChat.iSendIndex].szFirstName + " " + m_sBuddyList[pGUIChat.iSendIndex].szLastName });
        }
        
        pGUIChat.ReceiveBuddyChatFail(rData);
    }
    public void func_FE2CL_SEND_BUDDY_FREECHAT_MESSAGE_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC>(0);
        pGUIChat.ReceiveBuddyChat(rData);
    }
    public void func_FE2CL_SET_BUDDY_BLOCK_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_SET_BUDDY_BLOCK_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SET_BUDDY_BLOCK_SUCC>(0);
        // With the removal flag armed by func_SetRemoveBuddy, this reply is turned into a removal
        // request for the same slot, and the flag is cleared even when the slot is negative and
        // nothing is sent.
        if (bRemoveBuddy) // 이벤트로 삭제 요청이 있는 경우 여기서 처리 후 리맨발 한다.
        {
            sP_CL2FE_REQ_REMOVE_BUDDY sData = new sP_CL2FE_REQ_REMOVE_BUDDY();
            sData.iBuddyPCUID = rData.iBuddyPCUID;
            sData.iBuddySlot = rData.iBuddySlot;
            if (sData.iBuddySlot >= 0)
            {
                // 친구 지역 삭제
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_REMOVE_BUDDY)), (int)PACKET_ID.REMOVE_BUDDY, sData);
            }
            bRemoveBuddy = false;
        }
        else
        {
            // Without the flag, a reply updates the slot only when the slot is valid and still
            // holds that PCUID. It marks the slot blocked, takes its ID from saveIDforIgnoreNew,
            // clears its chat history, and asks for fresh state.
            if (IsValidSlot(rData.iBuddySlot) && rData.iBuddyPCUID == m_sBuddyList[rData.iBuddySlot].iPCUID)
            {
                m_sBuddyList[rData.iBuddySlot].iPCUID = rData.iBuddyPCUID;
                m_sBuddyList[rData.iBuddySlot].bBlocked = 1;
                m_sBuddyList[rData.iBuddySlot].iID = saveIDforIgnoreNew;

                if (pGUIChat.m_sBuddyChatStrings.ContainsKey(rData.iBuddyPCUID))
                {
                    pGUIChat.m_sBuddyChatStrings[rData.iBuddyPCUID].Clear();
                }
                // 샤드 유저에 대한 정보 갱신  
                sP_CL2FE_REQ_GET_BUDDY_STATE rData2 = new sP_CL2FE_REQ_GET_BUDDY_STATE();
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_GET_BUDDY_STATE)), (int)PACKET_ID.GET_BUDDY_STATE, rData2);
            }
        }
    }

    /// <summary>
    /// Set outside this class. It is copied into the blocked slot's iID by
    /// func_FE2CL_SET_BUDDY_BLOCK_SUCC.
    /// </summary>
    public int saveIDforIgnoreNew = 0;

    public void func_FE2CL_REMOVE_BUDDY_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_REMOVE_BUDDY_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_REMOVE_BUDDY_SUCC>(0);
        // A reply for a slot that no longer holds that PCUID is ignored. The slot is emptied by
        // zeroing its PCUID. m_iBuddyListNum is not changed here and is recounted on the next
        // list-info reply.
        if (IsValidSlot(rData.iBuddySlot) && rData.iBuddyPCUID == m_sBuddyList[rData.iBuddySlot].iPCUID)
        {
            m_sBuddyList[rData.iBuddySlot].bBlocked = 0;
            m_sBuddyList[rData.iBuddySlot].iPCUID = 0;

            m_sBuddyList[rData.iBuddySlot].iNameCheckFlag = 0;

            if (pGUIChat.m_sBuddyChatStrings.ContainsKey(rData.iBuddyPCUID))
            {
                pGUIChat.m_sBuddyChatStrings[rData.iBuddyPCUID].Clear();
            }

            sP_CL2FE_REQ_GET_BUDDY_STATE rData2 = new sP_CL2FE_REQ_GET_BUDDY_STATE();
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_GET_BUDDY_STATE)), (int)PACKET_ID.GET_BUDDY_STATE, rData2);
        }
    }

    public void func_FE2CL_GET_BUDDY_STYLE_SUCC(CnEvent myEvent)
    {
        csSocketData mySocketData = ((csSocketData)myEvent[0]);
    }


    public void func_FE2CL_GET_BUDDY_STATE_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_GET_BUDDY_STATE_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_GET_BUDDY_STATE_SUCC>(0);
        // Copies ID and state into all 50 slots, empty ones included. The reply arrays must hold
        // at least 50 entries.
        for (int i = 0; i < 50; i++)
        {
            m_sBuddyList[i].iID = rData.aBuddyID[i];
            m_sBuddyList[i].iPCState = (sbyte)rData.aBuddyState[i];
        }
    }

    public void func_FE2CL_REQUEST_MAKE_BUDDY_SUCC(CnEvent myEvent)
    {
        csSocketData mySocketData = ((csSocketData)myEvent[0]);
    }

    public void func_FE2CL_ACCEPT_MAKE_BUDDY_SUCC(CnEvent myEvent)
    {
        csSocketData mySocketData = ((csSocketData)myEvent[0]);
        sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC rData = mySocketData.GetStructT<sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC>(0);

        // The slot is replaced entirely by the server's record, and the count goes up by one
        // rather than being recounted.
        if (!IsValidSlot(rData.iBuddySlot)) return;

        m_sBuddyList[rData.iBuddySlot] = rData.BuddyInfo;
        m_iBuddyListNum++;

        string str = m_sBuddyList[rData.iBuddySlot].szFirstName + " " + m_sBuddyList[rData.iBuddySlot].szLastName;
        if (m_sBuddyList[rData.iBuddySlot].iNameCheckFlag != 1)
        {
            str = "Player " + m_sBuddyList[rData.iBuddySlot].iPCUID;
        }

        // Any history left under this PCUID is cleared, so a re-added buddy starts with an empty
        // chat.
        if (pGUIChat.m_sBuddyChatStrings.ContainsKey(rData.BuddyInfo.iPCUID) == false)
        {
            pGUIChat.m_sBuddyChatStrings[rData.BuddyInfo.iPCUID] = new System.Collections.ArrayList();
        }
        else
        {
            pGUIChat.m_sBuddyChatStrings[rData.BuddyInfo.iPCUID].Clear();
        }

        priteLioNanocom.SendMessageBox(gameObject, 0, 140, 5, null, "", "", new string[] { str });
        SoundUtil.Playsound("Action_Sucess");
    }

    public void func_FE2CL_ACCEPT_MAKE_BUDDY_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL>(0);

        Component player = UserContainer.GetPlayer();
        Status status = player.GetComponent(typeof(Status)) as Status;

        Logger.Log("eBtn_BuddyDecline : " + rData.iBuddyPCUID + " , " + status.iUniqueID);

        // A failure about the local player is ignored. Only error code 6 is shown; every other
        // code returns here.
        if (rData.iBuddyPCUID == status.iUniqueID) return;

        int idx = 0;
        if (rData.iErrorCode == 6) idx = 138;

        if (idx <= 0) return;

		// The box appears only when the other player's avatar is loaded. The fallback name is
		// written into that avatar's status component itself, so later reads of it get "Player"
		// and the PCUID.
		Transform target = UserContainer.SearchPlayer(rData.iBuddyID);
		if (target != null)
        {
			cnAvatarStatus requestPlayerStatus = target.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

                if (requestPlayerStatus.iNameCheck != 1)
                {
                    requestPlayerStatus.szFirstName = "Player";
                    requestPlayerStatus.szLastName = rData.iBuddyPCUID.ToString();
                }
				
				string targetNameStr = requestPlayerStatus.szFirstName + " " + requestPlayerStatus.szLastName;

                Logger.Log("eBtn_BuddyDecline : " + rData.iBuddyID + " " + rData.iBuddyPCUID + " " + targetNameStr + "  , " + status.iUniqueID);

                priteLioNanocom.SendMessageBox(gameObject, 0, idx, (int)cnNanoMessage.NanoComType.eBtn_OK, null, "", "", new string[] { targetNameStr });
                SoundUtil.Playsound("Action_Failure01");
        }
    }

    private bool IsBlockedU(long iTargetUID)
    {
        // Reads the list through the globally registered buddy manager rather than this instance.
        // The first occupied slot with a matching PCUID decides the result; with no match, it
        // returns false.
        GameObject obj = GlobalManager.GetManager(GlobalManager.ManagerType.Buddy);
        cnBuddySystemManager mngr = obj.GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;

        for (int i = 0; i < 50; i++)
        {
            if (mngr.m_sBuddyList[i].iPCUID != 0)
            {
                if (iTargetUID == mngr.m_sBuddyList[i].iPCUID) return (mngr.m_sBuddyList[i].bBlocked != 0);
            }
        }

        return false;
    }

    public void func_FE2CL_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER(CnEvent myEvent)
    {
        sP_FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER>(0);

        // 바뀌었으니 서버에서 스트럭쳐값을 보내도, 자신이 수락한것이 아니면 무시한다.
		
		Component player = UserContainer.GetPlayer();		
		Status status = player.GetComponent(typeof(Status)) as Status;
		
		// Replies not addressed to the local player's ID are ignored.
		if (rData.iBuddyID != status.iID) return;

		CnEvent requestEvent = new CnEvent(5, 2);
		requestEvent[0] = rData.iRequestID;
		CnEvent.SendEvent(requestEvent);

		sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY rData2 = new sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY();
		rData2.iAcceptFlag = 1;
		// The requester's ID fills both the ID field and the PCUID field of the accept reply.
		rData2.iBuddyID = rData.iRequestID;
		rData2.iBuddyPCUID = rData.iRequestID;
		
		
		string targetNameStr = rData.szFirstName + " " + rData.szLastName;

		Transform target = UserContainer.SearchPlayer(rData.iRequestID);

		if (target != null)
		{
			cnAvatarStatus requestPlayerStatus = target.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

			if (requestPlayerStatus != null)
			{
				// The name sent in the packet is the default. A loaded avatar overrides it, and an
				// unchecked name shows as "Player" plus the request ID.
				targetNameStr = requestPlayerStatus.iNameCheck != 1 ? "Player " + rData.iRequestID : requestPlayerStatus.szFirstName + " " + requestPlayerStatus.szLastName;
			}
		}

		// A blocked requester gets no reply and no prompt. Otherwise options may refuse
		// automatically, or a prompt lets the player accept or reject through the callbacks above.
		if (!IsBlockedU(rData.iRequestID))
		{
			if (!cnOption.socialOption.bBuddy || cnOption.socialOption.bDoNotDisturb)
			{
				// 리젝!
				rData2.iAcceptFlag = 0;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY)), (int)PACKET_ID.ACCEPT_MAKE_BUDDY, rData2);
			}
			else
			{
				priteLioNanocom.SendMessageBox(gameObject, 0, 69, 13, rData2, "func_P_CL2FE_REQ_ACCEPT_MAKE_BUDDY", "func_P_CL2FE_REQ_ACCEPT_MAKE_BUDDY_REJECT", new string[] { targetNameStr });
			}
		}
	}
    

    public void func_FE2CL_REQUEST_MAKE_BUDDY_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_REQUEST_MAKE_BUDDY_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_REQUEST_MAKE_BUDDY_FAIL>(0);
		Transform target = UserContainer.SearchPlayer(rData.iBuddyID);
		if (target != null)
        {
			cnAvatarStatus requestPlayerStatus = target.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			
            // Any unmapped code falls back to 105. Codes 3, 4 and 5 have their own messages.
            // Nothing is shown unless the target avatar is loaded, and only its first name is
            // used.
            int iErr = 105;
            if (rData.iErrorCode == 3)
                iErr = 145;
            if (rData.iErrorCode == 4)
                iErr = 139;
            if (rData.iErrorCode == 5)
                iErr = 146;

            UnityEngine.Debug.Log("func_FE2CL_REQUEST_MAKE_BUDDY_FAIL ---- iErrorCode : " + rData.iErrorCode);

            priteLioNanocom.SendMessageBox(gameObject, 0, iErr, (int)cnNanoMessage.NanoComType.eBtn_OK, null, "", "", new string[] { requestPlayerStatus.szFirstName });
            SoundUtil.Playsound("Action_Failure01");
        }
    }

    public void func_FE2CL_GET_BUDDY_STATE_FAIL(CnEvent myEvent)
    { }


    public void func_FE2CL_REMOVE_BUDDY_FAIL(CnEvent myEvent)
    {
        SoundUtil.Playsound("Action_Failure01");
    }

    /// <summary>
    /// One-shot flag set by func_SetRemoveBuddy and consumed by the next
    /// func_FE2CL_SET_BUDDY_BLOCK_SUCC.
    /// </summary>
    private bool bRemoveBuddy = false;

    public void func_FE2CL_SET_PC_BLOCK_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_SET_PC_BLOCK_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SET_PC_BLOCK_SUCC>(0);

        // The blocked player's name is copied from that player's loaded avatar. A player no longer
        // loaded nearby is still recorded, without a name checked (listed by its PCUID).
        if (!IsValidSlot(rData.iBuddySlot)) return;

		Transform target = UserContainer.SearchPlayer(rData.iBlock_ID);
		cnAvatarStatus player = target != null ? target.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus : null;
		
        if (player != null)
        {
            m_sBuddyList[rData.iBuddySlot].szFirstName = player.szFirstName;
            m_sBuddyList[rData.iBuddySlot].szLastName = player.szLastName;
        }
        // When no avatar is found, the slot keeps whatever names it held before, and the
        // name-check flag 0 makes other code show it as "Player" plus the PCUID.
        m_sBuddyList[rData.iBuddySlot].iPCUID = rData.iBlock_PCUID;
        m_sBuddyList[rData.iBuddySlot].iID = rData.iBlock_ID;
        m_sBuddyList[rData.iBuddySlot].bBlocked = 1;
        m_sBuddyList[rData.iBuddySlot].iNameCheckFlag = (sbyte)(player != null ? player.iNameCheck : 0);
    }

    public void func_FE2CL_PC_BUDDY_WARP_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_PC_BUDDY_WARP_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_PC_BUDDY_WARP_FAIL>(0);

        // Ends the wait so Update shows no timeout message, then passes the error to the chat
        // window and asks for fresh buddy state.
        bWarpWaiting = false;
        cnSystemMessageManager.SetFocusOUt(false);

        SoundUtil.Playsound("Action_Failure01");

        if (pGUIChat != null)
        {
            pGUIChat.WarpFail(rData.iErrorCode, rData.iBuddyPCUID);
        }

        sP_CL2FE_REQ_GET_BUDDY_STATE rData2 = new sP_CL2FE_REQ_GET_BUDDY_STATE();
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_GET_BUDDY_STATE)), (int)PACKET_ID.GET_BUDDY_STATE, rData2);
    }


    public void func_FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC>(0);
        pGUIChat.ReceiveGroupMenuChat(rData);
    }
    public void func_FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC(CnEvent myEvent)
    {
        sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC>(0);
        pGUIChat.ReceiveGroupChat(rData);
    }
    public void func_FE2CL_SEND_ALL_GROUP_MENUCHAT_MESSAGE_FAIL(CnEvent myEvent)
    {
    }
    public void func_FE2CL_SEND_ALL_GROUP_FREECHAT_MESSAGE_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_FAIL>(0);
        pGUIChat.ReceiveGroupChatFail();
    }

    public void func_FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_SUCC(CnEvent myEvent)
    {
    }
    public void func_FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_SUCC(CnEvent myEvent)
    {
    }
    public void func_FE2CL_SEND_ANY_GROUP_MENUCHAT_MESSAGE_FAIL(CnEvent myEvent)
    {
        sP_FE2CL_REP_SEND_ANY_GROUP_FREECHAT_MESSAGE_FAIL rData = ((csSocketData)myEvent[0]).GetStructT<sP_FE2CL_REP_SEND_ANY_GROUP_FREECHAT_MESSAGE_FAIL>(0);
        // Uses the same chat-window failure call as the all-group free-chat failure.
        pGUIChat.ReceiveGroupChatFail();
    }
    public void func_FE2CL_SEND_ANY_GROUP_FREECHAT_MESSAGE_FAIL(CnEvent myEvent)
    {

    }

    public void func_SetRemoveBuddy(CnEvent myEvent)
    {
        // Arms removal for the next block reply.
        bRemoveBuddy = true;
    }


    /// <summary>
    /// Time of the last cooldown tick. It is excluded from serialization so it starts at 0 for each
    /// instance.
    /// </summary>
    [NonSerialized]
    public float fCooltimeChk;
    /// <summary>
    /// fTime is captured once at the start of Update so every check in one frame compares against
    /// the same time.
    /// </summary>
    private float fRefreshTime, fTime;

    /// <summary>
    /// Public so other code can read or reset it. Set by func_OnBuddyWarpToGroup and cleared by the
    /// next same-shard warp success.
    /// </summary>
    public bool bBuddyWarpToGroup = false;

    /// <summary>
    /// Set by BeginWarpWait, and cleared by a same-shard success, a warp failure or the 5-second
    /// timeout in Update.
    /// </summary>
    bool bWarpWaiting = false;
    float fWarpWaitStart = 0;
}
