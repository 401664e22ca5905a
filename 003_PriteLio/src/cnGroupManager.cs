/*
 * Keeps the client's copy of the player's group: up to six player-member records, one NPC-member
 * record and the two member counts. Awake registers the singleton and fills a table of handlers
 * indexed by FuncType, and ReceiveEvent dispatches each CnEvent to the handler chosen by its
 * FuncNumber. Outgoing handlers marshal a request struct and send it with a fixed packet type
 * code. Incoming handlers read a header struct at offset 0 of the socket data, then member records
 * packed one after another. They rebuild the roster and announce it with event (5,18), while event
 * (5,17) is sent before a rebuild in some handlers and when the group is cleared. SetPlayer must
 * run before any roster packet arrives, because the roster handlers compare each member with
 * mystatus.iID.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class cnGroupManager : MonoBehaviour
{

    //publicMember
    public static cnGroupManager Instance()
    {
        // Returns null until Awake has run on some instance.
        return instance;
    }

    // Use this for initialization
    private void Awake()
    {
        instance=this;
        // Slots are filled by enum name, so the order of the FuncType members does not matter
        // here; any FuncType below Max that gets no line here stays null.
        arrayCallFunc[(int)FuncType.SetPlayer] = SetPlayer;
        arrayCallFunc[(int)FuncType.CL2FE_GROUP_INVITE_REFUSE] = func_CL2FE_GROUP_INVITE_REFUSE;
        arrayCallFunc[(int)FuncType.CL2FE_GROUP_JOIN] = func_CL2FE_GROUP_JOIN;
        arrayCallFunc[(int)FuncType.CL2FE_GROUP_LEAVE] = func_CL2FE_GROUP_LEAVE;

        arrayCallFunc[(int)FuncType.FE2CL_GROUP_INVITE] = func_FE2CL_GROUP_INVITE;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_INVITE_FAIL] = func_FE2CL_GROUP_INVITE_FAIL;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_INVITE_REFUSE] = func_FE2CL_GROUP_INVITE_REFUSE;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_JOIN] = func_FE2CL_GROUP_JOIN;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_JOIN_SUCC] = func_FE2CL_GROUP_JOIN_SUCC;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_JOIN_FAIL] = func_FE2CL_GROUP_JOIN_FAIL;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_LEAVE] = func_FE2CL_GROUP_LEAVE;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_LEAVE_SUCC] = func_FE2CL_GROUP_LEAVE_SUCC;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_LEAVE_FAIL] = func_FE2CL_GROUP_LEAVE_FAIL;
        arrayCallFunc[(int)FuncType.FE2CL_GROUP_MEMBER_INFO] = func_FE2CL_GROUP_MEMBER_INFO;
        arrayCallFunc[(int)FuncType.GetGroupUser] = ReceiveGetGroupUser;
        arrayCallFunc[(int)FuncType.GetGroupSize] = ReceiveGetGroupSize;
        arrayCallFunc[(int)FuncType.OnBuddyWarpGroupLeave] = ReceiveOnBuddyWarpGroupLeave;
        arrayCallFunc[(int)FuncType.FE2CL_NPCGROUP_INVITE] = func_FE2CL_NPCGROUP_INVITE_SUCC;
        arrayCallFunc[(int)FuncType.FE2CL_NPCGROUP_KICK] = func_P_FE2CL_REP_NPC_GROUP_KICK_SUCC;
        arrayCallFunc[(int)FuncType.ShardWarpGroupClear] = func_FE2CL_GROUP_LEAVE_SUCC;
        bFlagWarpGroupLeave = true;
    }

    public void ReceiveEvent(CnEvent myEvent)
    {
        // A FuncNumber outside 0 to Max-1 throws IndexOutOfRangeException, and an unfilled slot
        // throws NullReferenceException.
        arrayCallFunc[myEvent.FuncNumber](myEvent);
    }

    public void SetPlayer(CnEvent myEvent)
    {
        // Slot 0 must hold the local player's Transform; its Status component supplies the ID that
        // the roster handlers use to leave the local player out of event (5,18).
        Player = (Transform)myEvent[0];
        mystatus = Player.GetComponent(typeof(Status)) as Status;
    }

    private void ReceiveOnBuddyWarpGroupLeave(CnEvent myEvent)
    {
        // Clears the flag so that the next leave-success or shard-warp clear skips its message
        // box; func_FE2CL_GROUP_LEAVE_SUCC sets the flag again afterwards, so only one message is
        // skipped.
        bFlagWarpGroupLeave = false;
    }

    // 콜백(C#스타일)
    private void ReceiveGetGroupUser(CnEvent myEvent)
    {
        // The caller puts a long UID in slot 0 and reads the answer from the same slot: the boxed
        // matching record, or null if no record in the first m_iGroupSize entries has that iPCUID.
        long targetID = (long)myEvent[0];
        for (int i = 0; i < m_iGroupSize; ++i)
        {
            if ((long)m_sGroupInfo[i].iPCUID == targetID)
            {
                myEvent[0] = (object)m_sGroupInfo[i];
                return;
            }
        }
        myEvent[0] = null;
    }

    // 콜백(C#스타일)
    private void ReceiveGetGroupSize(CnEvent myEvent)
    {
        // Both counts come back through the caller's event, the player count in slot 0 and the NPC
        // count in slot 1.
        myEvent[0] = (object)m_iGroupSize;
        myEvent[1] = (object)m_iNpcGroupSize;
    }

    /// <summary>
    /// Keeps the server's count within the six-slot array, for example -3 becomes 0, 9 becomes 6
    /// and 4 stays 4.
    /// </summary>
    private int ClampGroupSize(int iCount)
    {
        if (iCount < 0)
            return 0;
        if (iCount > m_sGroupInfo.Length)
            return m_sGroupInfo.Length;
        return iCount;
    }

    public void func_CL2FE_GROUP_INVITE_REFUSE(CnEvent myEvent)
    {
        Logger.Log("CL2FE_GROUP_INVITE_REFUSE");
        // Reads slot 1 because the event built in func_FE2CL_GROUP_INVITE holds the refuse struct
        // there and the join struct in slot 0.
        sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE structT = (sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE)myEvent[1];

        int iSize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE));
        int iType = 318767181;

        CnEvent.SendPacket(iSize, iType, structT);
    }

    public void func_CL2FE_GROUP_JOIN(CnEvent myEvent)
    {
        Logger.Log("CL2FE_GROUP_JOIN");
        // Reads slot 0, the join struct that func_FE2CL_GROUP_INVITE prepared with the host's ID.
        sP_CL2FE_REQ_PC_GROUP_JOIN structT = (sP_CL2FE_REQ_PC_GROUP_JOIN)myEvent[0];

        int iSize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GROUP_JOIN));
        int iType = 318767182;

        CnEvent.SendPacket(iSize, iType, structT);
    }

    public void func_CL2FE_GROUP_LEAVE(CnEvent myEvent)
    {
        Logger.Log("CL2FE_GROUP_LEAVE");
        sP_CL2FE_REQ_PC_GROUP_LEAVE structT = (sP_CL2FE_REQ_PC_GROUP_LEAVE)myEvent[0];

        int iSize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GROUP_LEAVE));
        int iType = 318767183;

        CnEvent.SendPacket(iSize, iType, structT);
    }

    /// <summary>
    /// Looks through the 50 buddy slots of the cnBuddySystemManager on manager 14 and skips empty
    /// slots with ID 0. It returns true only when the matching buddy's bBlocked is nonzero, and it
    /// returns false when the ID is not in the list.
    /// </summary>
    bool IsBlocked(int iTargetID)
    {
        GameObject BuddyManager = GlobalManager.GetManager(14);
        cnBuddySystemManager cBuddyManager = BuddyManager.GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;

        for (int i = 0 ; i<50 ; i++)
        {
            if (cBuddyManager.m_sBuddyList[i].iID != 0)
            {
                if (iTargetID == cBuddyManager.m_sBuddyList[i].iID)
                {
                    return (cBuddyManager.m_sBuddyList[i].bBlocked != 0) ? true : false;
                }
            }
        }

        return false;
    }
    public void func_FE2CL_GROUP_INVITE(CnEvent myEvent)
    {
        csSocketData csData = (csSocketData)myEvent[0];
        sP_FE2CL_PC_GROUP_INVITE structInfo = csData.GetStructT<sP_FE2CL_PC_GROUP_INVITE>(0);

        // When group invites are turned off or do-not-disturb is on, the invite is refused at once
        // with the host's ID, and no prompt is shown.
        if (cnOption.socialOption.bGroup == false || cnOption.socialOption.bDoNotDisturb == true)
        {
            Logger.Log("CL2FE_GROUP_INVITE_REFUSE");
            sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE sendstructInfo = new sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE();
            sendstructInfo.iID_From = structInfo.iHostID;

            int iSize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE));
            int iType = 318767181;
            CnEvent.SendPacket(iSize, iType, sendstructInfo);
        }
        else
        {
            // When the host is blocked or not found in UserContainer, nothing is sent and the
            // invite stays unanswered.
            if (IsBlocked(structInfo.iHostID) == false)
            {
                //hostinfo setting
                Transform hostTransform = UserContainer.SearchPlayer(structInfo.iHostID);
                if (hostTransform != null)
                {
                    sP_CL2FE_REQ_PC_GROUP_JOIN positiveStruct = new sP_CL2FE_REQ_PC_GROUP_JOIN();
                    sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE negativeStruct = new sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE();
                    positiveStruct.iID_From = structInfo.iHostID;
                    negativeStruct.iID_From = structInfo.iHostID;

                    cnAvatarStatus hostInfo = hostTransform.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
                    CnEvent newEvent = new CnEvent();
                    newEvent[0] = positiveStruct;
                    newEvent[1] = negativeStruct;

                    // The two strings name the handlers for the box's two answers. Each answer is
                    // given the prepared event, so the join or the refuse is sent with the host's
                    // ID.
                    priteLioNanocom.SendMessageBox(this.gameObject, 0, 61, 14,
                        newEvent, "func_CL2FE_GROUP_JOIN", "func_CL2FE_GROUP_INVITE_REFUSE",
                        new string[] { hostInfo.szFirstName + " " + hostInfo.szLastName });
                }
            }

        }
    }

    public void func_FE2CL_GROUP_INVITE_FAIL(CnEvent myEvent)
    {
        cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 59, "", "", null);
        SoundUtil.Playsound("Action_Failure01");
    }
    public void func_FE2CL_GROUP_INVITE_REFUSE(CnEvent myEvent)
    {
        csSocketData csData = (csSocketData)myEvent[0];
        sP_FE2CL_PC_GROUP_INVITE_REFUSE structInfo = csData.GetStructT<sP_FE2CL_PC_GROUP_INVITE_REFUSE>(0);
        // iID_To identifies the player whose name goes into the refusal notice; if that player is
        // not loaded, the notice and the sound are skipped.
        Transform TargetObject = UserContainer.SearchPlayer(structInfo.iID_To);

        if (TargetObject)
        {
            cnAvatarStatus Info = TargetObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            string[] iArgu =
            {
                Info.szFirstName + " " + Info.szLastName
            };

            priteLioNanocom.SendMessageBox(this.gameObject, 0, 62, 3, null, "", "", iArgu);

            SoundUtil.Playsound("Action_Failure01");
        }
    }
    public void func_FE2CL_GROUP_JOIN(CnEvent myEvent)
    {
        csSocketData csData = (csSocketData)myEvent[0];
        sP_FE2CL_PC_GROUP_JOIN structInfo = csData.GetStructT<sP_FE2CL_PC_GROUP_JOIN>(0);

        // Clamping here also bounds every later loop and the NPC offset, so a count above 6 reads
        // only six player records.
        m_iGroupSize = ClampGroupSize(structInfo.iMemberPCCnt);

        // The (5,17) event is sent before the new list is built; this handler and
        // func_FE2CL_GROUP_LEAVE send it, but func_FE2CL_GROUP_JOIN_SUCC does not.
        CnEvent AddGroupMember = new CnEvent(5, 17);
        CnEvent.SendEvent(AddGroupMember);
        AddGroupMember = new CnEvent(5, 18);
        int iCount = 0;

        for (int i = 0; i < m_iGroupSize ; i++)
        {
            // Record i starts after the header and i earlier records. With a 16-byte header and
            // 100-byte records, for example, record 2 would start at 16 + 200 = 216.
            sPCGroupMemberInfo Temp = csData.GetStructT<sPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_JOIN)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * i));
            if (mystatus.iID != Temp.iPC_ID)
            {
                // iCount only advances for other members, so a group of three that includes the
                // local player fills slots 0 and 1.
                AddGroupMember[iCount++] = Temp.iPC_ID;                      
            }
            m_sGroupInfo[i] = Temp;
            if (m_sGroupInfo[i].iPC_ID != mystatus.iID)
            {
                Transform TargetObject = UserContainer.SearchPlayer(m_sGroupInfo[i].iPC_ID);
                // Members who are not loaded locally are stored without their HP, maximum HP and
                // level being copied to a Status.
                if (TargetObject != null)
                {
                    Status status = TargetObject.GetComponent(typeof(Status)) as Status;
                    status.iCurHP = m_sGroupInfo[i].iHP;
                    status.iMaxHP = m_sGroupInfo[i].iMaxHP;
                    status.iLevel = m_sGroupInfo[i].iLv;
                }
            }

            // A member whose name is hidden is stored as "Player" plus the UID, so messages show,
            // for example, "Player 12345".
            if (m_sGroupInfo[i].iNameCheck != 1)    // 그룹원의 이름공개 여부
            {
                // 디폴트 이름 등록.
                m_sGroupInfo[i].szFirstName = "Player";
                m_sGroupInfo[i].szLastName = m_sGroupInfo[i].iPCUID.ToString();
            }
        }

        // The NPC count is stored without clamping. When it is 0, m_NpcGroupInfo keeps whatever
        // record it held before.
        m_iNpcGroupSize = structInfo.iMemberNPCCnt;
        if (m_iNpcGroupSize > 0)
        {
            // The single NPC record follows the last player record, and its offset uses the
            // clamped player count.
            m_NpcGroupInfo = csData.GetStructT<sNPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_JOIN)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * m_iGroupSize));
        }


        CnEvent.SendEvent(AddGroupMember);
    }
    public void func_FE2CL_GROUP_JOIN_FAIL(CnEvent myEvent)
    {
        cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 60, "", "", null);
        SoundUtil.Playsound("Action_Failure01");
    }

    /// <summary>
    /// Same roster rebuild as func_FE2CL_GROUP_JOIN, but without the (5,17) event first. The (5,18)
    /// list is sent before the NPC record is read.
    /// </summary>
    public void func_FE2CL_GROUP_JOIN_SUCC(CnEvent myEvent)
    {
        csSocketData        csData      = (csSocketData)myEvent[0];
        sP_FE2CL_PC_GROUP_JOIN_SUCC structInfo  = csData.GetStructT<sP_FE2CL_PC_GROUP_JOIN_SUCC>(0);

        m_iGroupSize = ClampGroupSize(structInfo.iMemberPCCnt);
        int iCount = 0;
        CnEvent AddGroupMember = new CnEvent(5, 18);
        
        for (int i = 0; i < m_iGroupSize ; i++)
        {
            sPCGroupMemberInfo Temp = csData.GetStructT<sPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_JOIN_SUCC)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * i));
            if (mystatus.iID != Temp.iPC_ID)
            {
                AddGroupMember[iCount++] = Temp.iPC_ID;
            }

            m_sGroupInfo[i] = Temp;
            if (m_sGroupInfo[i].iPC_ID != mystatus.iID)
            {
                Transform TargetObject = UserContainer.SearchPlayer(m_sGroupInfo[i].iPC_ID);
                if (TargetObject != null)
                {
                    Status status = TargetObject.GetComponent(typeof(Status)) as Status;
                    status.iCurHP = m_sGroupInfo[i].iHP;
                    status.iMaxHP = m_sGroupInfo[i].iMaxHP;
                    status.iLevel = m_sGroupInfo[i].iLv;
                }
            }

            if (m_sGroupInfo[i].iNameCheck != 1)    // 그룹원의 이름공개 여부
            {
                // 디폴트 이름 등록.
                m_sGroupInfo[i].szFirstName = "Player";
                m_sGroupInfo[i].szLastName = m_sGroupInfo[i].iPCUID.ToString();
            }
        }
        CnEvent.SendEvent(AddGroupMember);

        m_iNpcGroupSize = structInfo.iMemberNPCCnt;
        if (m_iNpcGroupSize > 0)
        {
            m_NpcGroupInfo = csData.GetStructT<sNPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_JOIN_SUCC)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * m_iGroupSize));
        }
    }
    public void func_FE2CL_GROUP_LEAVE(CnEvent myEvent)
    {
        // The clear event goes out first, so the (5,18) event sent later in this method describes
        // the roster that remains.
        CnEvent RemoveAllAddMemberOrder = new CnEvent(5, 17);
        CnEvent.SendEvent(RemoveAllAddMemberOrder);

        csSocketData        csData              = (csSocketData)myEvent[0];
        sP_FE2CL_PC_GROUP_LEAVE structInfo          = csData.GetStructT<sP_FE2CL_PC_GROUP_LEAVE>(0);
        
        // The leaving member is looked up in the old roster before the loop below overwrites
        // m_sGroupInfo; after that overwrite their name would no longer be available.
        for (int i = 0; i < m_iGroupSize; i++)
        {
            if (structInfo.iID_LeaveMember == m_sGroupInfo[i].iPC_ID)
            {
                // Applies the same masking so that the notice uses the placeholder name when the
                // member's name is hidden.
                if (m_sGroupInfo[i].iNameCheck != 1)    // 그룹원의 이름공개 여부
                {
                    // 디폴트 이름 등록.
                    m_sGroupInfo[i].szFirstName = "Player";
                    m_sGroupInfo[i].szLastName = m_sGroupInfo[i].iPCUID.ToString();
                }

                int iStrIndex = 63;
                priteLioNanocom.SendMessageBox(this.gameObject, 0, iStrIndex, 7, null, "", "", new string[] { m_sGroupInfo[i].szFirstName + " " + m_sGroupInfo[i].szLastName });
                break;
            }
        }

        // The new count and records come from this packet and replace the old roster in place.
        // Entries beyond the new count are left as they were but fall outside m_iGroupSize.
        m_iGroupSize = ClampGroupSize(structInfo.iMemberPCCnt);
        int iCount = 0;

        CnEvent AddGroupMember = new CnEvent(5, 18);
        for (int i = 0; i < m_iGroupSize ; i++)
        {
            sPCGroupMemberInfo Temp = csData.GetStructT<sPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_LEAVE)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * i));
            if (mystatus.iID != Temp.iPC_ID)
            {
                AddGroupMember[iCount++] = Temp.iPC_ID;           
            }

            m_sGroupInfo[i] = Temp;
            if (m_sGroupInfo[i].iPC_ID != mystatus.iID)
            {
                Transform TargetObject = UserContainer.SearchPlayer(m_sGroupInfo[i].iPC_ID);
                if (TargetObject != null)
                {
                    Status status = TargetObject.GetComponent(typeof(Status)) as Status;
                    status.iCurHP = m_sGroupInfo[i].iHP;
                    status.iMaxHP = m_sGroupInfo[i].iMaxHP;
                    status.iLevel = m_sGroupInfo[i].iLv;
                }
            }

            if (m_sGroupInfo[i].iNameCheck != 1)    // 그룹원의 이름공개 여부
            {
                // 디폴트 이름 등록.
                m_sGroupInfo[i].szFirstName = "Player";
                m_sGroupInfo[i].szLastName = m_sGroupInfo[i].iPCUID.ToString();
            }
        }

        CnEvent.SendEvent(AddGroupMember);

        m_iNpcGroupSize = structInfo.iMemberNPCCnt;

        // NPC 그룹원이 있다면..
        if (m_iNpcGroupSize > 0)
        {
            m_NpcGroupInfo = csData.GetStructT<sNPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_LEAVE)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * m_iGroupSize));
        }
    }
    public void func_FE2CL_GROUP_LEAVE_SUCC(CnEvent myEvent)
    {
        // The leave notice appears unless ReceiveOnBuddyWarpGroupLeave cleared the flag.
        // ShardWarpGroupClear also arrives here.
        if (bFlagWarpGroupLeave)
        {
            priteLioNanocom.SendMessageBox(this.gameObject, 0, 147, 7, null, "", "", null);
        }
        // Resetting the flag makes a skipped notice apply to a single leave only.
        bFlagWarpGroupLeave = true;

        // Zeroing the counts is enough to empty the group for ReceiveGetGroupUser and
        // ReceiveGetGroupSize, because both read only within these counts.
        m_iGroupSize = 0;
        m_iNpcGroupSize = 0;

        CnEvent ClearGroupMember = new CnEvent(5, 17);
        CnEvent.SendEvent(ClearGroupMember);
    }
    public void func_FE2CL_GROUP_LEAVE_FAIL(CnEvent myEvent)
    {
        SoundUtil.Playsound("Action_Failure01");
    }
    /// <summary>
    /// Refreshes the stored roster and the loaded members' Status values without sending (5,17) or
    /// (5,18).
    /// </summary>
    public void func_FE2CL_GROUP_MEMBER_INFO(CnEvent myEvent)
    {
        csSocketData        csData      = (csSocketData)myEvent[0];
        sP_FE2CL_PC_GROUP_MEMBER_INFO structInfo  = csData.GetStructT<sP_FE2CL_PC_GROUP_MEMBER_INFO>(0);

        m_iGroupSize = ClampGroupSize(structInfo.iMemberPCCnt);
        for (int i = 0; i < m_iGroupSize ; i++)
        {
            sPCGroupMemberInfo Temp = csData.GetStructT<sPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_MEMBER_INFO)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * i));
            m_sGroupInfo[i] = Temp;

            if (m_sGroupInfo[i].iPC_ID != mystatus.iID)
            {
                Transform TargetObject = UserContainer.SearchPlayer(m_sGroupInfo[i].iPC_ID);
                if (TargetObject != null)
                {
                    Status status = TargetObject.GetComponent(typeof(Status)) as Status;
                    status.iCurHP = m_sGroupInfo[i].iHP;
                    status.iMaxHP = m_sGroupInfo[i].iMaxHP;
                    status.iLevel = m_sGroupInfo[i].iLv;

                    // Nano stamina is copied only for a member who is loaded locally and whose
                    // bNano is 1.
                    if (m_sGroupInfo[i].bNano == 1)
                    {
                        NanoContainer targetNanoContainer = TargetObject.GetComponent(typeof(NanoContainer)) as NanoContainer;
                        targetNanoContainer.SetCurrentStamina((int)m_sGroupInfo[i].Nano.iStamina);
                    }
                }
            }

            if (m_sGroupInfo[i].iNameCheck != 1)    // 그룹원의 이름공개 여부
            {
                // 디폴트 이름 등록.
                m_sGroupInfo[i].szFirstName = "Player";
                m_sGroupInfo[i].szLastName = m_sGroupInfo[i].iPCUID.ToString();
            }
        }
        
        m_iNpcGroupSize = structInfo.iMemberNPCCnt;
        if (m_iNpcGroupSize > 0)
        {
            m_NpcGroupInfo = csData.GetStructT<sNPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GROUP_MEMBER_INFO)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * m_iGroupSize));
        }
    }

    public void func_FE2CL_NPCGROUP_INVITE_SUCC(CnEvent myEvent)
    {
        // Any exception while reading or storing the packet is logged and the handler returns
        // normally. Fields written before the failure keep their new values.
        try
        {
            Logger.Log("process npc invite succ");

            csSocketData csData = (csSocketData)myEvent[0];
            sP_FE2CL_REP_NPC_GROUP_INVITE_SUCC structInfo = csData.GetStructT<sP_FE2CL_REP_NPC_GROUP_INVITE_SUCC>(0);

            m_iGroupSize = ClampGroupSize(structInfo.iMemberPCCnt);
            Logger.LogWarning("func_FE2CL_NPCGROUP_INVITE_SUCC structT.iPC_ID: " + structInfo.iPC_ID
                + " structT.iNPC_ID: " + structInfo.iNPC_ID
                + " structT.iMemberPCCnt: " + structInfo.iMemberPCCnt
                + " structT.iMemberNPCCnt: " + structInfo.iMemberNPCCnt);

            int iCount = 0;
            CnEvent AddGroupMember = new CnEvent(5, 18);
            for (int i = 0; i < m_iGroupSize; i++)
            {
                // The player records follow the invite-success header. Unlike the PC group
                // handlers, this method does not copy values into the members' Status components.
                sPCGroupMemberInfo Temp = csData.GetStructT<sPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_REP_NPC_GROUP_INVITE_SUCC)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * i));
                if (mystatus.iID != Temp.iPC_ID)
                {
                    AddGroupMember[iCount++] = Temp.iPC_ID;
                }
                m_sGroupInfo[i] = Temp;
                Logger.Log("func_FE2CL_NPCGROUP_INVITE_SUCC  " + i + "  " + m_sGroupInfo[i].Nano.iID);

                if (m_sGroupInfo[i].iNameCheck != 1)    // 그룹원의 이름공개 여부
                {
                    // 디폴트 이름 등록.
                    m_sGroupInfo[i].szFirstName = "Player";
                    m_sGroupInfo[i].szLastName = m_sGroupInfo[i].iPCUID.ToString();
                }
            }
            CnEvent.SendEvent(AddGroupMember);
            
            m_iNpcGroupSize = structInfo.iMemberNPCCnt;
            Logger.LogWarning("func_FE2CL_NPCGROUP_INVITE_SUCC this.m_iNpcGroupSize = " + m_iNpcGroupSize);
            if (m_iNpcGroupSize > 0)
            {
                m_NpcGroupInfo = csData.GetStructT<sNPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_REP_NPC_GROUP_INVITE_SUCC)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * m_iGroupSize));
            }
        }
        catch(Exception e)
        {
            Logger.LogError("func_FE2CL_NPCGROUP_INVITE_SUCC ERR: " + e);
        }

        Logger.LogWarning("func_FE2CL_NPCGROUP_INVITE_SUCC END");
    }

    public void func_P_FE2CL_REP_NPC_GROUP_KICK_SUCC(CnEvent myEvent)
    {
        Logger.Log("process npc kick succ");

        csSocketData csData = (csSocketData)myEvent[0];
        sP_FE2CL_REP_NPC_GROUP_KICK_SUCC structInfo = csData.GetStructT<sP_FE2CL_REP_NPC_GROUP_KICK_SUCC>(0);

        m_iGroupSize = ClampGroupSize(structInfo.iMemberPCCnt);
        
        int iCount = 0;
        CnEvent AddGroupMember = new CnEvent(5, 18);
        for (int i = 0; i < m_iGroupSize; i++)
        {
            sPCGroupMemberInfo Temp = csData.GetStructT<sPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_REP_NPC_GROUP_KICK_SUCC)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * i));
            if (mystatus.iID != Temp.iPC_ID)
            {
                AddGroupMember[iCount++] = Temp.iPC_ID;
            }
            m_sGroupInfo[i] = Temp;
            Logger.Log("func_P_FE2CL_REP_NPC_GROUP_KICK_SUCC  " + i + "  " + m_sGroupInfo[i].Nano.iID);

            if (m_sGroupInfo[i].iNameCheck != 1)    // 그룹원의 이름공개 여부
            {
                // 디폴트 이름 등록.
                m_sGroupInfo[i].szFirstName = "Player";
                m_sGroupInfo[i].szLastName = m_sGroupInfo[i].iPCUID.ToString();
            }
        }
        CnEvent.SendEvent(AddGroupMember);

        m_iNpcGroupSize = structInfo.iMemberNPCCnt;

        // The type is read from the NPC record held before this packet, because the lines below
        // may replace that record.
        int iTypeID = m_NpcGroupInfo.iNPC_Type; // npcgroup kick 그룹 경주 중일 때 npc 닣으라는  pkt를 받으면 npc 다섯마리 다 사라지는 현상때문에 추가함

        if (m_iNpcGroupSize > 0)
        {
            m_NpcGroupInfo = csData.GetStructT<sNPCGroupMemberInfo>(Marshal.SizeOf(typeof(sP_FE2CL_REP_NPC_GROUP_KICK_SUCC)) + (Marshal.SizeOf(typeof(sPCGroupMemberInfo)) * m_iGroupSize));
        }

        // npcgroup kick 그룹 경주 중일 때 npc 닣으라는  pkt를 받으면 npc 다섯마리 다 사라지는 현상때문에 추가함
        Logger.Log("Npc Kick : " + iTypeID);
        // Event (12,20) is sent with the earlier type even when the NPC count is now 0.
        CnEvent callFixedLocation = new CnEvent(12, 20);
        callFixedLocation[0] = iTypeID;         
        CnEvent.SendEvent(callFixedLocation);        
    }

    //privateMember
    private static cnGroupManager instance = null;
    public static string OwnName = "GroupManager";

    /// <summary>
    /// Only the first m_iGroupSize entries are current; later entries may hold records from an
    /// earlier, larger roster.
    /// </summary>
    public sPCGroupMemberInfo[] m_sGroupInfo = new sPCGroupMemberInfo[6];
    /// <summary>
    /// One NPC record is kept however large m_iNpcGroupSize is.
    /// </summary>
    public sNPCGroupMemberInfo m_NpcGroupInfo;
    /// <summary>
    /// Always between 0 and 6 after ClampGroupSize, and set to 0 by func_FE2CL_GROUP_LEAVE_SUCC.
    /// </summary>
    public int m_iGroupSize;
    public int m_iNpcGroupSize;

    public Transform Player;
    public Status    mystatus;

    /// <summary>
    /// Set to true in Awake and after each leave-success, and set to false only by
    /// ReceiveOnBuddyWarpGroupLeave.
    /// </summary>
    public bool bFlagWarpGroupLeave;

    //Enum
    public enum FuncType
    {
        /// <summary>
        /// The numeric values are the FuncNumber values that ReceiveEvent uses as indexes into
        /// arrayCallFunc.
        /// </summary>
        SetPlayer = 0,
        CL2FE_GROUP_INVITE_REFUSE,
        CL2FE_GROUP_JOIN,
        CL2FE_GROUP_LEAVE,

        FE2CL_GROUP_INVITE,
        FE2CL_GROUP_INVITE_FAIL,
        FE2CL_GROUP_INVITE_REFUSE,
        FE2CL_GROUP_JOIN,
        FE2CL_GROUP_JOIN_FAIL,
        FE2CL_GROUP_JOIN_SUCC,
        FE2CL_GROUP_LEAVE,
        FE2CL_GROUP_LEAVE_FAIL,
        FE2CL_GROUP_LEAVE_SUCC,

        FE2CL_GROUP_MEMBER_INFO,
        FE2CL_NPCGROUP_INVITE,
        FE2CL_NPCGROUP_KICK,

        GetGroupUser,
        GetGroupSize,
        OnBuddyWarpGroupLeave,

        ShardWarpGroupClear,

        /// <summary>
        /// Max sets the length of arrayCallFunc, so new members must be added before it.
        /// </summary>
        Max,
    }

    public enum NumDef
    {
        Group_Member_Max = 4,
    }

    public delegate void ManagerFunc(CnEvent myEvent);
    /// <summary>
    /// Filled in Awake; all handlers share the ManagerFunc signature so that ReceiveEvent can call
    /// any of them with the incoming event.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];


}
