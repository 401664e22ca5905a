/*
 * Holds GameFrame's function tables, indexed by FuncType and by mode number, plus the event
 * handlers those tables can point at. Handlers take a CnEvent; those that return something hand it
 * back through the same event by appending, writing slot 0 or setting iReturn. The help handlers
 * keep bHelp in step with helpMode and turn avatar input off or on when the current mode is the
 * object in GameModes slot 5. Other helpers build skill bullets, request nano levels one at a
 * time, check buddy block flags and open the game guide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameFrame : MonoBehaviour
{
    public enum ExitType
    {
        ET_GameExit,
        ET_BuddyWarpOtherShard,
        ET_Max,
    }

    /// <summary>
    /// Indexed directly by mode number in GetGameObject and IsGameMode, so callers must pass 0–39.
    /// </summary>
    public GameObject[] GameModes = new GameObject[40];
    private string pvpNoticeText = "";

    /// <summary>
    /// Values follow declaration order, from 0 up to Max = 29. Inserting a member shifts every
    /// later value and changes the size of arrayCallFunc.
    /// </summary>
    public enum FuncType
    {
        CreateGameMode,
        ChangeGameMode,
        GetCurrentGameMode,
        SendToElement,
        SendToMode,
        ReceivePacket,
        SetId,
        SetSerialKey,
        SetServerPortNum,
        GetId,
        GetSerialKey,
        GetServerPortNum,
        LoadScreen,
        ReceiveSetCombatMode,
        SetMyAvatar,
        FadeInOut,
        AddFirstUse,
        ClearFirstUse,
        GameGuidePressed,
        InitHelp,
        InitHelp2,
        InitHelp3,
        DisableHelp,
        GetHelpOnOff,
        CloseFirstUseComputress,
        NanoUp,
        SendToElementCallFunc,
        GetExitType,
        SetExitType,
        Max,
    }

    public delegate void ManagerFunc(CnEvent myevent);

    /// <summary>
    /// Indexed by iCurMode, so only modes 0–30 can have entries here.
    /// </summary>
    private ManagerFunc[] arrayModeCallFunc = new ManagerFunc[31];
    private ManagerFunc[] arrayReceiveCallFunc = new ManagerFunc[31];
    /// <summary>
    /// Sized by FuncType.Max, so each FuncType value has exactly one slot.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];

    /// <summary>
    /// Hands a packet that ReceivePacket has no case for to the current mode's packet handler.
    /// </summary>
    private void ReceivePacketToMode(CnEvent myEvent)
    {
        // An iCurMode of -1 means no mode is active, and a null slot means the mode has no packet
        // handler; either way the packet is dropped.
        if (iCurMode >= 0 && arrayReceiveCallFunc[iCurMode] != null)
            arrayReceiveCallFunc[iCurMode](myEvent);
    }
    public float fMaxCombatTime = 5;
    public int iCurMode = -1;
    private int iLinkMode = -1;

    /// <summary>
    /// 15 × 60 = 900 seconds.
    /// </summary>
    private float _NoInputTimeOut = 15.0f * 60; // 900초
    private float fGabageTime = 350f;

    public static int dbgPktTotal = 0;
    public static int dbgPktAround = 0;
    public static int dbgPktMove = 0;
    public static string OwnName = "GameFrame";
    public static bool bPendingInstanceWarp = false;

    /// <summary>
    /// Looks up the skill row in table 12 and offsets its target effect by iStyle. The extended
    /// MakeBullet overload is used only for skill types 22, 38 and 39, and only when the local
    /// player cast the skill or, with iCharType 1, is its target. Example: skill type 38 cast by
    /// the local player gives target type 4 and marks the NPC source as using iSkillID. Requires
    /// the local player to exist with a Status component.
    /// </summary>
    private void MakeCorruptionSkillBullet(Transform src, Transform target, int iSkillID, int iSkillType, int iCharType, int iUserID, int iTargetID, int iNum, int priority, int iStyle)
    {
        SkillElement result = (SkillElement)TableContainer.GetTableData(12, 0, iSkillID);
        int iEffect = result.m_iTargetEffect + iStyle;
        int iID = ((Status)(UserContainer.GetPlayer().GetComponent(typeof(Status)))).iID;

        int iTargetType = -1;

        // Skill types 22/38/39 map to target types 3/4/5; any other type leaves -1, which selects
        // the short overload below.
        if (iSkillType == 22)
            iTargetType = 3;
        else if (iSkillType == 38)
            iTargetType = 4;
        else if (iSkillType == 39)
            iTargetType = 5;

        // If the source carries a current nano, the bullet starts from that nano instead of the
        // source itself.
        if (src)
        {
            NanoContainer nanoContainer = src.GetComponent(typeof(NanoContainer)) as NanoContainer;

            if (nanoContainer && nanoContainer.m_pCurNano)
                src = nanoContainer.m_pCurNano;
        }

        if (((iCharType == 1 && iTargetID == iID) || iID == iUserID) && iTargetType != -1)
        {
            AvatarUtil.MakeBullet(src, target, iEffect, iTargetType, iNum, priority);
            if (src)
            {
                NpcMoveController myNpc = src.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                if (myNpc)
                    myNpc.iUseSkill = iSkillID;
            }
        }
        else
            AvatarUtil.MakeBullet(src, target, iEffect, priority);
    }

    public GameObject GetGameObject(int iGameMode)
    {
        return GameModes[iGameMode];
    }

    /// <summary>
    /// Slot 0 holds the icon enum as an int; the event is ignored while guiFirstUse is absent.
    /// </summary>
    public void ReceiveAddFirstUse(CnEvent myevent)
    {
        if ((UnityEngine.Object)guiFirstUse != (UnityEngine.Object)null)
        {
            int pIconEnum = (int)myevent[0];
            guiFirstUse.AddToIconArray(pIconEnum);
        }
    }

    public void ReceiveClearFirstUse(CnEvent myevent)
    {
        if ((UnityEngine.Object)guiFirstUse != (UnityEngine.Object)null)
        {
            guiFirstUse.ClearFirstUse();
        }
    }

    public void ReceiveGameGuidePressed(CnEvent myevent)
    {
        if ((UnityEngine.Object)guiFirstUse != (UnityEngine.Object)null)
        {
            guiFirstUse.OnGameGuidePressed();
        }
    }

    /// <summary>
    /// The three InitHelp variants differ only in which helpMode initializer they call; each sets
    /// bHelp and blocks avatar input in mode slot 5.
    /// </summary>
    public void ReceiveInitHelp(CnEvent myevent)
    {
        helpMode.InitMode(myevent);
        bHelp = true;
        if (CurrentMode == GameModes[5])
        {
            CurrentMode.SendMessage("SetAvatarInputEnable", false);
        }
    }

    public void ReceiveInitHelp2(CnEvent myevent)
    {
        helpMode.InitMode2(myevent);
        if (CurrentMode == GameModes[5])
        {
            CurrentMode.SendMessage("SetAvatarInputEnable", false);
        }
        bHelp = true;
    }

    public void ReceiveInitHelp3(CnEvent myevent)
    {
        helpMode.InitMode3(myevent);
        bHelp = true;
        if (CurrentMode == GameModes[5])
        {
            CurrentMode.SendMessage("SetAvatarInputEnable", false);
        }
    }

    /// <summary>
    /// An argument of 19 also sets bHelpKeyDown; in every case help ends and avatar input in mode
    /// slot 5 is re-enabled.
    /// </summary>
    public void ReceiveDisableHelp(CnEvent myevent)
    {
        if ((int)myevent[0] == 19)
            bHelpKeyDown = true;
        bHelp = false;
        if (CurrentMode == GameModes[5])
        {
            CurrentMode.SendMessage("SetAvatarInputEnable", true);
        }
    }

    /// <summary>
    /// Returns the flag by appending it to the event, so the caller reads it after dispatch.
    /// </summary>
    public void ReceiveGetHelpOnOff(CnEvent myevent)
    {
        myevent.Add(bHelp);
    }

    /// <summary>
    /// Returns iReturn 1 when OnComputressExitPressed reports false and 0 when it reports true.
    /// Unlike the handlers above, it requires guiFirstUse to be set.
    /// </summary>
    public void RecieveCloseFirstUseComputress(CnEvent myevent)
    {
        if (guiFirstUse.OnComputressExitPressed() == false)
        {
            myevent.iReturn = 1;
        }
        else
        {
            myevent.iReturn = 0;
        }
    }

    void RecieveNanoUP(CnEvent myevent)
    {
        StartCoroutine(NanoUP());
    }

    void RecieveGetExitType(CnEvent myevent)
    {
        myevent[0] = iExitType;
    }

    void RecieveSetExitType(CnEvent myevent)
    {
        iExitType = (int)myevent[0];
    }

    /// <summary>
    /// Keeps one request in flight. It sends a request for the next level, then polls every 0.5 s
    /// and sends another only after mystatus.iLevel catches up to iNanoLV. Example: level 3 with
    /// iMaxNano 5 requests 4, then 5 once the level reaches 4, and stops at 5. If the level never
    /// rises, it keeps polling without sending.
    /// </summary>
    IEnumerator NanoUP()
    {
        int iNanoLV = mystatus.iLevel;

        while (mystatus.iLevel < iMaxNano)
        {
            if (iNanoLV == mystatus.iLevel)
            {
                iNanoLV++;
                sP_CL2FE_REQ_PC_GIVE_NANO Packet = new sP_CL2FE_REQ_PC_GIVE_NANO();
                Packet.iNanoID = (short)(mystatus.iLevel + 1);

                CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GIVE_NANO)), 318767172, Packet);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Slot 0 names the method to call on CurrentMode, and the whole event is passed as its
    /// argument; nothing happens when there is no current mode.
    /// </summary>
    void ReceiveSendToElementCallFunc(CnEvent myevent)
    {
        if (CurrentMode)
            CurrentMode.SendMessage((string)myevent[0], myevent);
    }

    /// <summary>
    /// Does nothing in the editor. Otherwise it sends an event, stops world updates, clears
    /// bSaveResolution and calls the hosting page's script function through
    /// Application.ExternalCall.
    /// </summary>
    void SocketCloseOut()
    {
        if (Application.isEditor == false)
        {
            CnEvent sendEvent = new CnEvent(9, 6);
            CnEvent.SendEvent(sendEvent);

            WorldDataContainer.SkipUpdate(true);
            bSaveResolution = false;

            Application.ExternalCall("HomePage", this.gameObject);
        }
    }

    public bool IsGameMode(eGameMode mode)
    {
        return CurrentMode == GameModes[(int)mode];
    }

    void InputTimeOut()
    {
        CnEvent myevent = new CnEvent(2, 4, 31);
        myevent[0] = 5;
        CnEvent.SendEvent(myevent);
    }

    /// <summary>
    /// Scans the first 50 buddy slots, skipping empty ones (ID 0). The first slot whose ID matches
    /// decides the result from its blocked flag; with no match the result is false.
    /// </summary>
    bool IsBlocked(int iTargetID)
    {
        cnBuddySystemManager pBuddy = GlobalManager.GetManager(14).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;
        for (int i = 0; i < 50; ++i)
        {
            if (pBuddy.m_sBuddyList[i].iID == 0)
                continue;
            if (iTargetID == pBuddy.m_sBuddyList[i].iID)
                return pBuddy.m_sBuddyList[i].bBlocked != 0;
        }
        return false;
    }

    /// <summary>
    /// Opens the guide only if every guard passes: no text input active, current mode is slot 5,
    /// inventory not locked by the tutorial, the nanocom menu fully closed, no system popup and no
    /// tutorial running. The handler is called directly, and it ignores the event's contents.
    /// </summary>
    void OnGuide()
    {
        if (Cached.AnyInputActive)
            return;

        if (CurrentMode != GameModes[5])
            return;

        if (cntutorialscript.IsLock(cntutorialscript.eLock.Inventory))
            return;

        if (pGUINanocom && pGUINanocom.fSlideMenu <= 0.0f && !pGUINanocom.bViewMenu && cnSystemMessageManager.IsSysPopUp() == false && !cntutorialscript.bTutorial)
        {
            CnEvent newEvent = new CnEvent(2, 18);
            ReceiveGameGuidePressed(newEvent);
        }
    }
}
