/*
 * Runs the bank window. A bank-open request sends a packet and shows the bank, inventory and equip
 * panels. ReceivePacket handles the server replies, and dragged item moves become move packets
 * after a bound-item check. The bSend flag, mirrored to all three panels by Send, is true while a
 * request awaits its reply, and Update disables the GUI while it is set. ReceiveBankStart saves
 * the cursor-lock state and BankOut restores it, so each open should be paired with a BankOut.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

internal class cnBank : MonoBehaviour
{
    /// <summary>
    /// Handler table indexed by the event's ElementFuncNumber in FuncType order (Init 0, ItemMove
    /// 1, UseItem 2). Its size of 3 equals Max, so ReceiveEvent needs a number from 0 to 2.
    /// </summary>
    private cnBank.ManagerFunc[] arrayCallFunc = new cnBank.ManagerFunc[3];

    private cnAvatarStatus status;

    private cnOwnAvatarStatus ownstatus;

    private Transform tNpc;

    /// <summary>
    /// True from a sent request until its reply, and changed only through Send.
    /// </summary>
    private bool bSend;

    /// <summary>
    /// Cursor-lock state captured when the bank opens and put back by BankOut.
    /// </summary>
    private bool bOldLockCursor;

    private Panel_BankScript panelBank;

    private Panel_PCStuffScript panelPC;

    private Panel_Equip eqScript;

    /// <summary>
    /// Inventory slot held between the delete confirmation box and its DeleteItemOk callback.
    /// </summary>
    private int iDeleteItem;

    /// <summary>
    /// Inventory slot held between the hammer confirmation box and its HammerItemOk callback.
    /// </summary>
    private int iHammerItem;

    /// <summary>
    /// Scroll handler of the panel under the pointer, which Update feeds the clamped wheel axis.
    /// </summary>
    public cnBank.delScroll pDelScroll;

    public enum FuncType
    {
        Init,

        ItemMove,

        UseItem,

        Max
    }

    public delegate void ManagerFunc(CnEvent myEvent);

    public delegate void delScroll(float fVal);

    /// <summary>
    /// Fills the dispatch table and takes the three panels from this same GameObject. Start and
    /// Update depend on these fields.
    /// </summary>
    public void Awake()
    {
        arrayCallFunc[0] = ReceiveBankStart;
        arrayCallFunc[1] = ReceiveItemMove;
        arrayCallFunc[2] = UseItem;
        panelBank = (Panel_BankScript)GetComponent(typeof(Panel_BankScript));
        panelPC = (Panel_PCStuffScript)GetComponent(typeof(Panel_PCStuffScript));
        eqScript = (Panel_Equip)GetComponent(typeof(Panel_Equip));
    }

    /// <summary>
    /// Start runs after Awake has set panelPC, so the inventory panel is the first scroll target.
    /// </summary>
    private void Start()
    {
        pDelScroll = panelPC.Scroll;
    }

    /// <summary>
    /// Looks up the inventory-side entity in the slot given in recEvent[0]. Only item type 9 sends
    /// the open packet and marks a request pending. iReturn is set to 1 on every call, whatever the
    /// type.
    /// </summary>
    public void UseItem(CnEvent recEvent)
    {
        CnEvent cnEvent = new CnEvent(5, 16, 0);
        CnEvent.SendEvent(cnEvent, 1, 0, (int)recEvent[0]);
        OCSlotEntity ocslotEntity = (OCSlotEntity)cnEvent[0];
        if (ocslotEntity.Item.iItemType == 9)
        {
            Logger.Log((object)"if(entity.Item.iItemType == (int)eItemType.eItemType_Chest)");
            sP_CL2FE_REQ_ITEM_CHEST_OPEN sP_CL2FE_REQ_ITEM_CHEST_OPEN = default(sP_CL2FE_REQ_ITEM_CHEST_OPEN);
            sP_CL2FE_REQ_ITEM_CHEST_OPEN.iSlotNum = (int)recEvent[0];
            sP_CL2FE_REQ_ITEM_CHEST_OPEN.ChestItem.iID = (short)ocslotEntity.Item.iItemTableID;
            sP_CL2FE_REQ_ITEM_CHEST_OPEN.ChestItem.iOpt = ocslotEntity.Item.iItemOpt;
            sP_CL2FE_REQ_ITEM_CHEST_OPEN.ChestItem.iType = (short)ocslotEntity.Item.iItemType;
            sP_CL2FE_REQ_ITEM_CHEST_OPEN.ChestItem.iTimeLimit = 0;
            sP_CL2FE_REQ_ITEM_CHEST_OPEN.eIL = 1;
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_CHEST_OPEN)), 318767175, sP_CL2FE_REQ_ITEM_CHEST_OPEN);
            Send(true);
        }
        recEvent.iReturn = 1;
    }

    private void Update()
    {
        // Disabling GUI here blocks panel input while a popup, a pending request or help is up.
        if (cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }
        // The bank key closes the window only if no request is pending, the first query returns 1,
        // no popup is up, and the second query reports 0. CloseDlg uses the same last check.
        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.BANK))
        {
            CnEvent cnEvent = new CnEvent(2, 24);
            CnEvent.SendEvent(cnEvent);
            if (!bSend && cnEvent.iReturn == 1 && !cnSystemMessageManager.IsSysPopUp())
            {
                cnEvent.Clear();
                cnEvent = new CnEvent(11, 13);
                CnEvent.SendEvent(cnEvent);
                if ((int)cnEvent[0] == 0)
                {
                    BankOut();
                }
            }
        }
        // The inventory panel wins when both panels report the pointer. When neither does, the
        // last handler stays.
        if (panelPC.bInArea)
        {
            pDelScroll = panelPC.Scroll;
        }
        else if (panelBank.bInArea)
        {
            pDelScroll = panelBank.Scroll;
        }
        if (GUI.enabled == true && pDelScroll != null)
        {
            // Clamps the axis to ±1 and scales it to pixels. An axis of 0.5 gives 37.5, and 3.0 is
            // capped at 75.
            float fVal = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.BACK_FORWARD), -1f, 1f) * 75f;
            pDelScroll(fVal);
        }
    }

    /// <summary>
    /// Ignored while a request is pending, so the window cannot close mid-exchange.
    /// </summary>
    public void CloseDlg()
    {
        if (!bSend)
        {
            CnEvent cnEvent = new CnEvent(11, 13);
            CnEvent.SendEvent(cnEvent);
            if ((int)cnEvent[0] == 0)
            {
                BankOut();
            }
        }
    }

    public void ReceiveEvent(CnEvent myEvent)
    {
        // No bounds check, so an ElementFuncNumber outside 0 to 2 throws IndexOutOfRangeException.
        arrayCallFunc[(int)myEvent.ElementFuncNumber](myEvent);
    }

    /// <summary>
    /// Null socket data is ignored. Packet types not listed in the switch do nothing and leave
    /// bSend as it was.
    /// </summary>
    public void ReceivePacket(CnEvent recEvent)
    {
        csSocketData cssocketData = (csSocketData)recEvent[0];
        if (cssocketData == null)
        {
            return;
        }

        switch (cssocketData.GetPacketType())
        {
            case 822083610u:
                {
                    sP_FE2CL_PC_ITEM_MOVE_SUCC sP_FE2CL_PC_ITEM_MOVE_SUCC = cssocketData.GetStructT<sP_FE2CL_PC_ITEM_MOVE_SUCC>(0);
                    // Forwards the confirmed from and to containers and slots, then clears the
                    // pending flag.
                    CnEvent.SendEvent(new CnEvent(11, 1), sP_FE2CL_PC_ITEM_MOVE_SUCC.eFrom, sP_FE2CL_PC_ITEM_MOVE_SUCC.iFromSlotNum, sP_FE2CL_PC_ITEM_MOVE_SUCC.eTo, sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum);
                    Send(false);
                    break;
                }
            case 822083670u:
                {
                    sP_FE2CL_REP_PC_BANK_OPEN_SUCC sP_FE2CL_REP_PC_BANK_OPEN_SUCC = cssocketData.GetStructT<sP_FE2CL_REP_PC_BANK_OPEN_SUCC>(0);
                    CnEvent.SendEvent(new CnEvent(5, 16, 4), 3, 0, sP_FE2CL_REP_PC_BANK_OPEN_SUCC.aBank);
                    CnEvent.SendEvent(new CnEvent(11, 0), 1);
                    Send(false);
                    // iExtraBank of 1 gives the full bank (Half false). 0 or any other value gives
                    // the half bank.
                    if (sP_FE2CL_REP_PC_BANK_OPEN_SUCC.iExtraBank == 1)
                    {
                        panelBank.Half = false;
                    }
                    else
                    {
                        panelBank.Half = true;
                    }
                    break;
                }
            case 822083671u:
                {
                    sP_FE2CL_REP_PC_BANK_OPEN_FAIL sP_FE2CL_REP_PC_BANK_OPEN_FAIL = cssocketData.GetStructT<sP_FE2CL_REP_PC_BANK_OPEN_FAIL>(0);
                    // Error 2 shows a box whose callback is BankOut, so the window closes only
                    // after the user dismisses it. Other errors close it at once.
                    if (sP_FE2CL_REP_PC_BANK_OPEN_FAIL.iErrorCode == 2)
                    {
                        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, base.gameObject, "BankOut", "", "You must purchase access to this bank before you can use it.");
                    }
                    else
                    {
                        BankOut();
                    }
                    break;
                }
            case 822083672u:
                BankOut();
                break;
            case 822083673u:
                BankOut();
                break;
            case 822083709u:
                Logger.Log((object)"csDefines.P_FE2CL_REP_ITEM_CHEST_OPEN_SUCC");
                Send(false);
                // The chest-open reply clears the pending flag and also reports iReturn 1 to the
                // caller.
                recEvent.iReturn = 1;
                break;
            case 822083641u:
            // These replies only release the pending flag.
            case 822083882u:
            case 822083883u:
                Send(false);
                break;
        }
    }

    /// <summary>
    /// Order matters: the bankable exception is tested first, so an item that is both bankable and
    /// bound returns false. A negative iBagSlot skips the bag-flag test.
    /// </summary>
    private static bool IsBoundItem(int iItemType, int iItemID, int iBagSlot)
    {
        if (BoundManager.IsBankableBoundItem(iItemType, iItemID))
        {
            return false;
        }
        if (BoundManager.IsBoundItemId(iItemType, iItemID))
        {
            return true;
        }
        return iBagSlot >= 0 && BoundManager.IsFlaggedBag(iBagSlot);
    }

    /// <summary>
    /// A move onto the same container and slot sends nothing and leaves iReturn unchanged. A source
    /// code of 1 is looked up as 1 and any other code as 3. If no entity is found, no packet is
    /// sent.
    /// </summary>
    private void ReceiveItemMove(CnEvent myEvent)
    {
        sP_CL2FE_REQ_ITEM_MOVE sP_CL2FE_REQ_ITEM_MOVE = default(sP_CL2FE_REQ_ITEM_MOVE);
        sP_CL2FE_REQ_ITEM_MOVE.eFrom = (int)myEvent[0];
        sP_CL2FE_REQ_ITEM_MOVE.iFromSlotNum = (int)myEvent[1];
        sP_CL2FE_REQ_ITEM_MOVE.eTo = (int)myEvent[2];
        sP_CL2FE_REQ_ITEM_MOVE.iToSlotNum = (int)myEvent[3];
        if (sP_CL2FE_REQ_ITEM_MOVE.eFrom != sP_CL2FE_REQ_ITEM_MOVE.eTo || sP_CL2FE_REQ_ITEM_MOVE.iFromSlotNum != sP_CL2FE_REQ_ITEM_MOVE.iToSlotNum)
        {
            CnEvent cnEvent = new CnEvent(5, 16, 0);
            if (sP_CL2FE_REQ_ITEM_MOVE.eFrom == 1)
            {
                CnEvent.SendEvent(cnEvent, 1, 0, sP_CL2FE_REQ_ITEM_MOVE.iFromSlotNum);
            }
            else
            {
                CnEvent.SendEvent(cnEvent, 3, 0, sP_CL2FE_REQ_ITEM_MOVE.iFromSlotNum);
            }
            OCSlotEntity ocslotEntity = (OCSlotEntity)cnEvent[0];
            if (ocslotEntity != null)
            {
                // The bound check runs only when the destination is 3 and the source is not, so
                // moves within 3 skip it. Only source 1 passes its slot: from 1, slot 5 checks bag
                // 5, and any other source passes -1.
                if (sP_CL2FE_REQ_ITEM_MOVE.eTo == 3 && sP_CL2FE_REQ_ITEM_MOVE.eFrom != 3)
                {
                    int iBagSlot = sP_CL2FE_REQ_ITEM_MOVE.eFrom == 1 ? sP_CL2FE_REQ_ITEM_MOVE.iFromSlotNum : -1;
                    if (IsBoundItem(ocslotEntity.Item.iItemType, ocslotEntity.Item.iItemTableID, iBagSlot))
                    {
                        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, "This item is bound to your character and cannot be put in the shared bank.");
                        // Returning here leaves bSend false and iReturn unset, so the move counts
                        // as not sent.
                        return;
                    }
                }
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_MOVE)), 318767114, sP_CL2FE_REQ_ITEM_MOVE);
                myEvent.iReturn = 1;
                Send(true);
            }
        }
    }

    public void BankOut()
    {
        // Clears the pending flag before the window-closed event and the cursor restore.
        CnEvent.SendEvent(new CnEvent(11, 0), 10);
        Send(false);
        Screen.lockCursor = bOldLockCursor;
        CnEvent.SendEvent(new CnEvent(2, 1));
        SoundUtil.StopUIModeSound();
        panelBank.FreeAssets();
    }

    public void ReceiveBankStart(CnEvent recEvent)
    {
        SoundUtil.PlayUIModeSound();
        // The lock state must be saved before unlocking, or BankOut would restore the unlocked
        // state.
        bOldLockCursor = Screen.lockCursor;
        Screen.lockCursor = false;
        Send(false);
        Transform player = UserContainer.GetPlayer();
        ownstatus = (cnOwnAvatarStatus)player.GetComponent(typeof(cnOwnAvatarStatus));
        status = (cnAvatarStatus)player.GetComponent(typeof(cnAvatarStatus));
        Status pcStatus = (Status)player.GetComponent(typeof(Status));
        sP_CL2FE_REQ_PC_BANK_OPEN sP_CL2FE_REQ_PC_BANK_OPEN = default(sP_CL2FE_REQ_PC_BANK_OPEN);
        sP_CL2FE_REQ_PC_BANK_OPEN.iPC_ID = pcStatus.iID;
        // The NPC id comes from recEvent[1]. The panels open at once without waiting for the open
        // reply, and bSend keeps them inert until it arrives.
        sP_CL2FE_REQ_PC_BANK_OPEN.iNPC_ID = (int)recEvent[1];
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_BANK_OPEN)), 318767150, sP_CL2FE_REQ_PC_BANK_OPEN);
        Send(true);
        recEvent.iReturn = 1;
        panelPC.ActiveInventoryTab = 0;
        panelBank.ShowWindow();
        panelPC.ShowWindow();
        eqScript.ShowWindow();
    }

    /// <summary>
    /// Mirrors the flag into each panel so that all of them lock and unlock together.
    /// </summary>
    private void Send(bool send)
    {
        bSend = send;
        panelBank.bSend = send;
        panelPC.bSend = send;
        eqScript.bSend = send;
    }

    private void ClickHelp()
    {
        CnEvent.SendEvent(new CnEvent(2, 21), 3);
    }

    /// <summary>
    /// Stores the slot for the later callback. General items also show their iOpt value as the
    /// delete count in the box.
    /// </summary>
    public void DeleteItem(CnEvent myEvent)
    {
        Models.PlayerInventoryItem sInvenItemData = (Models.PlayerInventoryItem)myEvent[1];
        iDeleteItem = sInvenItemData.SlotID;
        var cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 153, "DeleteItemOk", "", null);
        cnSystemMessageElement.IconTexture = sInvenItemData.icon;
        if (sInvenItemData.ItemType == InventoryManagerScript.sItemType.eItemType_General)
        {
            cnSystemMessageElement.iDeleteNums = sInvenItemData.iOpt;
        }
    }

    /// <summary>
    /// Sends a delete for the slot stored by DeleteItem and holds the GUI until a reply.
    /// </summary>
    private void DeleteItemOk()
    {
        sP_CL2FE_REQ_PC_ITEM_DELETE sP_CL2FE_REQ_PC_ITEM_DELETE = default(sP_CL2FE_REQ_PC_ITEM_DELETE);
        sP_CL2FE_REQ_PC_ITEM_DELETE.iSlotNum = iDeleteItem;
        sP_CL2FE_REQ_PC_ITEM_DELETE.eIL = 1;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE)), 318767129, sP_CL2FE_REQ_PC_ITEM_DELETE);
        Send(true);
    }

    public void HammerItem(CnEvent myEvent)
    {
        Models.PlayerInventoryItem sInvenItemData = (Models.PlayerInventoryItem)myEvent[1];
        // The slot is kept in a field because the confirmation callback receives no event.
        iHammerItem = sInvenItemData.SlotID;
        cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 257, "HammerItemOk", "", null).IconTexture = sInvenItemData.icon;
    }

    private void HammerItemOk()
    {
        // Uses the slot stored by HammerItem, so HammerItem must run first.
        sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM = default(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM);
        sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM.iItemSlot = iHammerItem;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM)), 318767266, sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM);
        Send(true);
    }
}
