/*
 * Runs the street stall window, both for the player's own stall and for another player's stall. UI
 * events come in through ReceiveEvent and become request packets, and the server's replies arrive
 * in ReceivePacket, where they become panel updates, inventory events and message boxes.
 * ReceiveInitMode has to run first: it sets the mode, finds the avatar status components and the
 * three panels, and sends the opening request. Each outgoing request calls Send(true), which marks
 * this object and all three panels as busy, and the reply handlers clear the mark with
 * Send(false). iMode, iUserID, iStoreOpenItemSlot, iMaxSlot and bOpenStroe are state shared
 * between the init step, the reply handlers and the request handlers.
 */
using System;
using System.Runtime.InteropServices;
using Models;
using UnityEngine;

public class cnStore : MonoBehaviour
{
    /// <summary>
    /// Each value is used as an index into arrayCallFunc, and ReceiveEvent reads it from the
    /// event's ElementFuncNumber. Max is 8, which is the array length, not a handler.
    /// </summary>
    public enum FuncType
    {
        InitMode = 0,
        GotoMain = 1,
        SetItem = 2,
        Unregist = 3,
        Buy = 4,
        SetItemTaros = 5,
        OpenStore = 6,
        StoreStateChange = 7,
        Max = 8
    }

    /// <summary>
    /// iMode holds these as plain ints: 0 is eMyStore, 1 is eUserStore and 2 is eReturnStore.
    /// ReceiveInitMode takes the value from the first slot of the init event.
    /// </summary>
    public enum eStoreMode
    {
        eMyStore = 0,
        eUserStore = 1,
        eReturnStore = 2
    }

    public delegate void ManagerFunc(CnEvent myevent);

    /// <summary>
    /// Takes a scroll amount already clamped and scaled by Update, from -75 to 75.
    /// </summary>
    public delegate void delScroll(float fVal);

    private cnAvatarStatus status;

    private cnOwnAvatarStatus ownstatus;

    private Status mystatus;

    private Status userstatus;

    /// <summary>
    /// Awake fills all eight entries, in the order of the FuncType values. An ElementFuncNumber of
    /// 8 or more makes ReceiveEvent throw IndexOutOfRangeException.
    /// </summary>
    private cnStore.ManagerFunc[] arrayCallFunc = new cnStore.ManagerFunc[8];

    private Transform tNpc;

    /// <summary>
    /// True while a request is waiting for its reply. Update disables the GUI while it is set, and
    /// CloseDlg and the Esc key refuse to close.
    /// </summary>
    private bool bSend;

    /// <summary>
    /// Holds the cursor lock state from before the window opened. ReceiveInitMode saves it and
    /// ReceiveExit puts it back.
    /// </summary>
    private bool bOldLockCursor;

    private Panel_UserStore panelStore;

    private Panel_PCStuffScript panelPC;

    private Panel_Equip panelEq;

    private int iDeleteItem;

    private int iHammerItem;

    /// <summary>
    /// Starts at 0 and is set only by the ready-success reply (or by testStall). ReceiveSetItem
    /// rejects adding items in mode 0 until it is above 0.
    /// </summary>
    private int iMaxSlot;

    /// <summary>
    /// The stall owner's player ID. ReceiveInitMode sets it only in modes 1 and 2, where buy, item
    /// list and stall-state checks use it.
    /// </summary>
    private int iUserID;

    /// <summary>
    /// The inventory slot of the stall-opening item in mode 0. The ready request and the sale-start
    /// request both send it.
    /// </summary>
    private int iStoreOpenItemSlot;

    private int iMode;

    /// <summary>
    /// Set when a sale starts. Exit then skips the cancel request, and ReceiveSetItem refuses to
    /// change the stall in mode 0.
    /// </summary>
    private bool bOpenStroe;

    /// <summary>
    /// Points at whichever panel should get the mouse wheel. Start sets it to the inventory panel
    /// and Update retargets it.
    /// </summary>
    public cnStore.delScroll pDelScroll;

    /// <summary>
    /// An item handed over by ReceiveSetItemTaros. Update passes it to the store panel on the next
    /// frame and then clears it.
    /// </summary>
    private PlayerInventoryItem pEquipItem;

    /// <summary>
    /// Only the handler table and the static Cached.cnStore reference are set here. The panels are
    /// found in Start or ReceiveInitMode, whichever runs first.
    /// </summary>
    public void Awake()
    {
        this.arrayCallFunc[0] = new cnStore.ManagerFunc(this.ReceiveInitMode);
        this.arrayCallFunc[1] = new cnStore.ManagerFunc(this.ReceiveGotoMain);
        this.arrayCallFunc[2] = new cnStore.ManagerFunc(this.ReceiveSetItem);
        this.arrayCallFunc[3] = new cnStore.ManagerFunc(this.ReceiveUnregist);
        this.arrayCallFunc[5] = new cnStore.ManagerFunc(this.ReceiveSetItemTaros);
        this.arrayCallFunc[6] = new cnStore.ManagerFunc(this.ReceiveOpenStore);
        this.arrayCallFunc[4] = new cnStore.ManagerFunc(this.ReceiveBuy);
        this.arrayCallFunc[7] = new cnStore.ManagerFunc(this.ReceiceStoreStateChange);
        // A later Awake on another instance replaces this reference.
        Cached.cnStore = this;
    }

    /// <summary>
    /// Runs the local steps of the ready-success and sale-start-success replies without sending any
    /// packet. It uses a default ready struct, a fixed 40 slots and a fixed item written into
    /// inventory slot 20, then marks the stall open. Unlike the real sale-start path, it leaves the
    /// window open.
    /// </summary>
    public void testStall()
    {
        this.Send(false);
        panelStore.SetReady(default(sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC));
        iMaxSlot = 40;
        Logger.Log("P_FE2CL_PC_STREETSTALL_REP_READY_SUCC iMaxSlot " + iMaxSlot.ToString());
        CnEvent.SendEvent(new CnEvent(11, 0), new object[]
        {
            6
        });
        Logger.Log("P_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC ");
        this.Send(false);
        // The payload matches the inventory update the sale-start-success reply sends: slot 2 gets
        // the inventory slot and slot 3 gets the item.
        CnEvent eventObj = new CnEvent(5, 16, 2)
        {
            [0] = 1,
            [1] = 0,
            [2] = 20,
            [3] = new sItemBase
            {
                iType = 1,
                iID = 101,
                iOpt = 0,
                iTimeLimit = 0
            }
        };
        CnEvent.SendEvent(eventObj);
        CnEvent.SendEvent(new CnEvent(11, 0), new object[]
        {
            6
        });
        panelStore.StoreStart();
        bOpenStroe = true;
    }

    /// <summary>
    /// The lookups only fill fields that are still null, so they do not undo what ReceiveInitMode
    /// may already have found.
    /// </summary>
    private void Start()
    {
        if (panelStore == null)
            panelStore = GetComponent(typeof(Panel_UserStore)) as Panel_UserStore;
        if (panelPC == null)
            panelPC = GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript;
        if (panelEq == null)
            panelEq = GetComponent(typeof(Panel_Equip)) as Panel_Equip;
        // Needs panelPC to be found on this GameObject. Without it this line throws.
        pDelScroll = panelPC.Scroll;
    }

    /// <summary>
    /// An unopened stall of your own (mode 0) first needs a server cancel, and the window only
    /// closes when the cancel-success reply calls ReceiveExit. An opened stall, or a stall in mode
    /// 1 or 2, closes right away.
    /// </summary>
    private void Exit()
    {
        if (iMode == 0 && !bOpenStroe)
        {
            sP_CL2FE_PC_STREETSTALL_REQ_CANCEL data;
            // This uses the player's own ID from the Status component that ReceiveInitMode found,
            // not iUserID.
            data.iPC_ID = mystatus.iID;
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_CANCEL)), 0x13000092, data);
            Send(true);
        }
        else
        {
            ReceiveExit();
        }
    }

    // Asks the server to cancel the stall.
    public void CloseStall()
    {
        sP_CL2FE_PC_STREETSTALL_REQ_CANCEL data;
        data.iPC_ID = iUserID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_CANCEL)), 0x13000092, data);
        Send(true);
    }

    /// <summary>
    /// Closes the window locally: it sends UI events, puts back the saved cursor lock, stops the UI
    /// sound and frees the store panel's assets. It sends no packet, so callers that need the
    /// server to act send their request first.
    /// </summary>
    private void ReceiveExit()
    {
        CnEvent.SendEvent(new CnEvent(11, 0), new object[]
        {
            10
        });
        Screen.lockCursor = bOldLockCursor;
        CnEvent.SendEvent(new CnEvent(2, 1));
        SoundUtil.StopUIModeSound();
        panelStore.FreeAssets();
    }

    // Maps the server's S_SC_STREETSTALL_READY_FAIL reason code to a player-facing message.
    private static string ReadyFailText(int iErrorCode)
    {
        switch (iErrorCode)
        {
            case 1:
                return TextManager.GetStr("Stores are turned off on this server.");
            case 2:
                return TextManager.GetStr("You can't set up a store while trading.");
            case 3:
                return TextManager.GetStr("You already have a store. Collect it before opening another one.");
            case 4:
                return TextManager.GetStr("Stores can only be set up in a market area.");
            case 5:
            case 6:
                return TextManager.GetStr("That isn't a store opener.");
            case 7:
                return TextManager.GetStr("You can't afford the fee for setting up a store.");
            case 8:
                return TextManager.GetStr("There is another store too close to this spot.");
            default:
                return TextManager.GetStr("You can't set up a store here.");
        }
    }

    // Maps the server's S_SC_STREETSTALL_ITEM_BUY_FAIL reason code to a player-facing message.
    private static string BuyFailText(int iErrorCode)
    {
        switch (iErrorCode)
        {
            case 1:
                return TextManager.GetStr("You can't buy while trading.");
            case 2:
                return TextManager.GetStr("That store isn't selling any more.");
            case 3:
                return TextManager.GetStr("You can't buy from your own store.");
            case 4:
                return TextManager.GetStr("You're too far from that store.");
            case 5:
                return TextManager.GetStr("That item has already been sold.");
            case 6:
                return TextManager.GetStr("You don't have enough Taros for that.");
            case 7:
                return TextManager.GetStr("Your inventory is full.");
            case 8:
                return TextManager.GetStr("The sale couldn't be recorded. Try again.");
            default:
                return TextManager.GetStr("You couldn't buy that.");
        }
    }

    // Maps the server's S_SC_STREETSTALL_REGIST_ITEM_FAIL reason code to a player-facing message.
    private static string RegistFailText(int iErrorCode)
    {
        switch (iErrorCode)
        {
            case 1:
                return TextManager.GetStr("You don't have a store standing.");
            case 12:
                return StoreClosedText();
            case 13:
                return TextManager.GetStr("You can't stock your store while trading.");
            case 14:
                return TextManager.GetStr("Go to your store to put something in it.");
            case 7:
                return TextManager.GetStr("That item is locked.");
            case 8:
                return TextManager.GetStr("Soulbound items cannot be sold to other players.");
            case 9:
                return TextManager.GetStr("That item cannot be traded.");
            case 15:
                return TextManager.GetStr("Your store is full.");
            case 16:
                return TextManager.GetStr("Couldn't put that in the store, try again.");
            default:
                return TextManager.GetStr("That couldn't be put in the store.");
        }
    }

    // The "your stall is gone" message.
    public static string StoreClosedText()
    {
        return TextManager.GetStr("Your store has closed. Take your items back out first, then set it up again.");
    }

    // Maps the server's S_CN_STREETSTALL_SALESTART_FAIL reason code to a player-facing message.
    private static string SaleStartFailText(int iErrorCode)
    {
        switch (iErrorCode)
        {
            case 2:
                return TextManager.GetStr("You can't open a store while trading.");
            case 3:
                return TextManager.GetStr("You already have a store.");
            case 4:
                return TextManager.GetStr("Stores can only be opened in a market area.");
            case 5:
            case 6:
                return TextManager.GetStr("Your store opener is gone.");
            case 7:
                return TextManager.GetStr("You can't afford the fee for opening a store.");
            case 8:
                return TextManager.GetStr("What you put in the store has changed. Set it up again.");
            case 9:
                return TextManager.GetStr("Put something in the store first.");
            case 10:
                return TextManager.GetStr("The store couldn't be saved. Nothing was taken.");
            default:
                return TextManager.GetStr("The store couldn't be opened.");
        }
    }

    /// <summary>
    /// Slot 0 of the event is the mode. Slot 1 is the stall owner's ID in modes 1 and 2, and the
    /// opener's inventory slot in mode 0.
    /// </summary>
    private void ReceiveInitMode(CnEvent myevent)
    {
        iMode = (int)myevent[0];
        if (panelStore == null)
            panelStore = GetComponent(typeof(Panel_UserStore)) as Panel_UserStore;
        if (panelPC == null)
            panelPC = GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript;
        if (panelEq == null)
            panelEq = GetComponent(typeof(Panel_Equip)) as Panel_Equip;
        // Resets the inventory panel to its first tab before the windows are shown.
        panelPC.ActiveInventoryTab = 0;
        // This event is a query: the handler puts the player's own avatar Transform into slot 0,
        // and the status components are read from it. A null Transform would throw on the next
        // lines.
        CnEvent cnEvent = new CnEvent(5, 10);
        CnEvent.SendEvent(cnEvent);
        Transform transform = (Transform)cnEvent[0];
        ownstatus = (transform.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
        status = (transform.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
        mystatus = (transform.GetComponent(typeof(Status)) as Status);
        panelStore.ShowWindow();
        panelPC.ShowWindow();
        panelEq.ShowWindow();
        panelStore.SetMode(myevent);
        // Saves the lock state before unlocking, so ReceiveExit can put it back whatever it was.
        bOldLockCursor = Screen.lockCursor;
        Screen.lockCursor = false;
        if (iMode == 1 || iMode == 2)
        {
            iUserID = (int)myevent[1];
            panelStore.SetStallTarget(iUserID);
            Transform transform2 = UserContainer.SearchPlayer(iUserID);
            // The owner may not be in the player container, and then no name is shown. userstatus
            // is left as it was, and ReceiveBuy and ReceiceStoreStateChange use iUserID instead.
            if (transform2)
            {
                userstatus = (transform2.GetComponent(typeof(Status)) as Status);
                cnAvatarStatus cnAvatarStatus = transform2.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
                if (cnAvatarStatus != null)
                {
                    panelStore.SetOwnerName(cnAvatarStatus.szFirstName + " " + cnAvatarStatus.szLastName);
                }
            }
            // Requests the stall's lots. The item-list reply fills the panel, and the
            // item-list-fail reply only clears the busy flag.
            sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST data;
            data.iStreetStallPC_ID = iUserID;
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST)), 0x13000096, data);
            Send(true);
        }
        else if (iMode == 0)
        {
            // The own name comes from cnAvatarStatus. If that component is missing, no name is
            // set.
            if (status != null)
            {
                panelStore.SetOwnerName(status.szFirstName + " " + status.szLastName);
            }
            // Each mode-0 session starts unopened, so Exit will send a cancel until the sale-start
            // reply sets the flag again.
            bOpenStroe = false;
            iStoreOpenItemSlot = (int)myevent[1];
            sP_CL2FE_PC_STREETSTALL_REQ_READY data2;
            data2.iStreetStallItemInvenSlotNum = iStoreOpenItemSlot;
            Logger.Log("ReceiveInitMode slot " + iStoreOpenItemSlot.ToString());
            // The ready reply either sets iMaxSlot (success) or shows a reason and closes the
            // window (failure).
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_READY)), 0x13000091, data2);
            Send(true);
        }
    }

    private void ReceiveGotoMain(CnEvent myevent)
    {
    }

    /// <summary>
    /// Runs every frame: it enables or disables the GUI, handles Esc, hands over any pending item
    /// and passes the mouse wheel on.
    /// </summary>
    private void Update()
    {
        // The GUI is disabled while a system popup is showing, while a request is pending, or
        // while the help screen is on.
        if (cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }
        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Esc))
        {
            CnEvent cnEvent = new CnEvent(2, 24);
            CnEvent.SendEvent(cnEvent);
            // Esc closes only when the first query returns 1, nothing is pending, no popup is up,
            // and the second query answers 0. The second query is the same check CloseDlg makes.
            if (!bSend && cnEvent.iReturn == 1 && !cnSystemMessageManager.IsSysPopUp())
            {
                cnEvent.Clear();
                cnEvent = new CnEvent(11, 13);
                CnEvent.SendEvent(cnEvent);
                if ((int)cnEvent[0] == 0)
                {
                    Exit();
                }
            }
        }
        // Passing the item on in Update puts the panel call onto the frame loop, and clearing it
        // afterwards makes it happen once.
        if (pEquipItem != null)
        {
            panelStore.SetItemTaros(pEquipItem);
            pEquipItem = null;
        }
        // The inventory panel wins when the pointer is over both panels. When it is over neither,
        // the last target stays.
        if (panelPC.bInArea)
        {
            pDelScroll = panelPC.Scroll;
        }
        else if (panelStore.bInArea)
        {
            pDelScroll = panelStore.Scroll;
        }
        if (GUI.enabled && pDelScroll != null)
        {
            // The wheel axis is clamped to [-1, 1] and multiplied by 75. An axis of 0.4 gives 30,
            // and an axis of 3 is clamped to 1 and gives 75.
            float fVal = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.MouseWheel), -1f, 1f) * 75f;
            pDelScroll(fVal);
        }
    }

    /// <summary>
    /// Same close rule as the Esc path, but without the first query or the popup check. Nothing
    /// happens while a request is pending.
    /// </summary>
    public void CloseDlg()
    {
        if (!bSend)
        {
            CnEvent cnEvent = new CnEvent(11, 13);
            CnEvent.SendEvent(cnEvent);
            if ((int)cnEvent[0] == 0)
            {
                Exit();
            }
        }
    }

    public void ReceiveEvent(CnEvent myevent)
    {
        Logger.Log("cbStıre Vendor ReceiveEvent " + myevent.ElementFuncNumber.ToString());
        // The handler for each function number is the one Awake put in that slot.
        arrayCallFunc[myevent.ElementFuncNumber](myevent);
    }

    /// <summary>
    /// Dispatches one server packet by type through a chain of inequality tests. Each type that
    /// fails one test goes on to the next, so the innermost else handles 0x31000107 and each outer
    /// else handles the next type up. Types that match nothing are ignored and leave the busy flag
    /// as it was.
    /// </summary>
    public void ReceivePacket(CnEvent myEvent)
    {
        csSocketData csSocketData = (csSocketData)myEvent[0];
        if (csSocketData == null)
        {
            return;
        }
        // 0x31000107 through 0x31000115 each reach a branch that reads its own reply struct from
        // offset 0.
        uint packetType = csSocketData.GetPacketType();
        if (packetType != 0x31000107u)
        {
            if (packetType != 0x31000108u)
            {
                if (packetType != 0x31000109u)
                {
                    if (packetType != 0x3100010Au)
                    {
                        if (packetType != 0x3100010Bu)
                        {
                            if (packetType != 0x3100010Cu)
                            {
                                if (packetType != 0x3100010Du)
                                {
                                    if (packetType != 0x3100010Eu)
                                    {
                                        if (packetType != 0x3100010Fu)
                                        {
                                            if (packetType != 0x31000110u)
                                            {
                                                if (packetType != 0x31000111u)
                                                {
                                                    if (packetType != 0x31000112u)
                                                    {
                                                        if (packetType != 0x31000113u)
                                                        {
                                                            if (packetType != 0x31000114u)
                                                            {
                                                                if (packetType != 0x31000115u)
                                                                {
                                                                    // These two types, and 0x31000039 below, only clear
                                                                    // the busy flag and read nothing.
                                                                    if (packetType != 0x3100012Au && packetType != 0x3100012Bu)
                                                                    {
                                                                        if (packetType == 0x31000039u)
                                                                        {
                                                                            Send(false);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        Send(false);
                                                                    }
                                                                    return;
                                                                }
                                                                // The flag is cleared before the message box, so the
                                                                // GUI is usable again once the box is dismissed.
                                                                Send(false);
                                                                sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_FAIL structT = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_FAIL>(0);
                                                                Logger.Log("P_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_FAIL " + structT.iErrorCode.ToString());
                                                                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, BuyFailText(structT.iErrorCode));
                                                                return;
                                                            }
                                                            Logger.Log("P_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_SELLER ");
                                                            sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_SELLER structT2 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_SELLER>(0);
                                                            // The server's Taros total replaces the local one
                                                            // instead of being adjusted, so the two cannot
                                                            // drift.
                                                            ownstatus.iTaros = structT2.iStreetStallPC_Candy;
                                                            panelStore.SellItem(structT2.iItemListNum);
                                                            // The same inventory-update event the buyer branch
                                                            // uses: slot 2 carries the inventory slot and slot 3
                                                            // carries the item from the reply.
                                                            CnEvent.SendEvent(new CnEvent(5, 16, 2)
                                                            {
                                                                [0] = 1,
                                                                [1] = 0,
                                                                [2] = structT2.iStreetStallPC_ItemInvenSlotNum,
                                                                [3] = structT2.StreetStallPC_Item
                                                            });
                                                            Send(false);
                                                            return;
                                                        }
                                                        // The buyer gets the item in the reported slot and a
                                                        // new Taros total, and the lot leaves the list,
                                                        // which is then redrawn.
                                                        Logger.Log("P_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_BUYER ");
                                                        sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_BUYER structT3 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_BUYER>(0);
                                                        ownstatus.iTaros = structT3.iPC_Candy;
                                                        CnEvent.SendEvent(new CnEvent(5, 16, 2)
                                                        {
                                                            [0] = 1,
                                                            [1] = 0,
                                                            [2] = structT3.iPC_ItemInvenSlotNum,
                                                            [3] = structT3.PC_Item
                                                        });
                                                        CnEvent.SendEvent(new CnEvent(11, 0), new object[]
                                                        {
                                                            6
                                                        });
                                                        // Drops the bought lot by its list index before
                                                        // ShowListItem redraws, so the list no longer shows
                                                        // it.
                                                        panelStore.SellItem(structT3.iItemListNum);
                                                        panelStore.ShowListItem(iMode == 2);
                                                        Send(false);
                                                        return;
                                                    }
                                                    string text = "P_FE2CL_PC_STREETSTALL_REP_ITEM_LIST_FAIL ";
                                                    sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST_FAIL structT4 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST_FAIL>(0);
                                                    Logger.Log(text + structT4.iErrorCode.ToString());
                                                    Send(false);
                                                    return;
                                                }
                                                // The reply is a header followed by iItemListCount
                                                // fixed-size entries. A count of 0 skips the loop
                                                // but still redraws the list.
                                                Logger.Log("P_FE2CL_PC_STREETSTALL_REP_ITEM_LIST ");
                                                sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST structT5 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST>(0);
                                                for (int i = 0; i < structT5.iItemListCount; i++)
                                                {
                                                    // Entry i starts after the header plus i entries.
                                                    // With a 16-byte header and 40-byte entries, entry 2
                                                    // starts at 16 + 80 = 96.
                                                    sCNStreetStall_ItemInfo_for_Client structT6 = csSocketData.GetStructT<sCNStreetStall_ItemInfo_for_Client>(Marshal.SizeOf(typeof(sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST)) + Marshal.SizeOf(typeof(sCNStreetStall_ItemInfo_for_Client)) * i);
                                                    panelStore.SetListItem(structT6);
                                                }
                                                CnEvent.SendEvent(new CnEvent(11, 0), new object[]
                                                {
                                                    6
                                                });
                                                // Passes true only in mode 2. Mode 1 passes false.
                                                panelStore.ShowListItem(iMode == 2);
                                                Send(false);
                                                return;
                                            }
                                            string text2 = "P_FE2CL_PC_STREETSTALL_REP_SALE_START_FAIL ";
                                            sP_FE2CL_PC_STREETSTALL_REP_SALE_START_FAIL structT7 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_SALE_START_FAIL>(0);
                                            Logger.Log(text2 + structT7.iErrorCode.ToString());
                                            Send(false);
                                            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, SaleStartFailText(structT7.iErrorCode));
                                            return;
                                        }
                                        // The sale started: the opener slot is updated with the
                                        // item the server returns, the stall is marked open and
                                        // the window closes. The stall then stays open after the
                                        // window is gone.
                                        Logger.Log("P_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC ");
                                        sP_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC structT8 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC>(0);
                                        Send(false);
                                        CnEvent.SendEvent(new CnEvent(5, 16, 2)
                                        {
                                            [0] = 1,
                                            [1] = 0,
                                            [2] = structT8.iStreetStallItemInvenSlotNum,
                                            [3] = structT8.OpenItem
                                        });
                                        CnEvent.SendEvent(new CnEvent(11, 0), new object[]
                                        {
                                            6
                                        });
                                        panelStore.StoreStart();
                                        bOpenStroe = true;
                                        // bOpenStroe is set before this call, so a later Exit in
                                        // mode 0 goes straight to ReceiveExit and sends no cancel.
                                        ReceiveExit();
                                        return;
                                    }
                                    string text3 = "P_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_FAIL ";
                                    sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_FAIL structT9 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_FAIL>(0);
                                    Logger.Log(text3 + structT9.iErrorCode.ToString());
                                    Send(false);
                                    return;
                                }
                                // The panel removes the lot. The other player's stall list (modes
                                // 1 and 2) is also redrawn.
                                Logger.Log("P_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC ");
                                sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC structT10 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC>(0);
                                panelStore.UnregistItem(structT10);
                                if (iMode == 1 || iMode == 2)
                                {
                                    CnEvent.SendEvent(new CnEvent(11, 0), new object[]
                                    {
                                        6
                                    });
                                    panelStore.ShowListItem(iMode == 2);
                                }
                                Send(false);
                                return;
                            }
                            else
                            {
                                // Every register failure is logged, but only mode 2 shows a
                                // message with the reason.
                                Send(false);
                                sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_FAIL structT11 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_FAIL>(0);
                                Logger.Log("P_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_FAIL " + structT11.iErrorCode.ToString());
                                if (iMode == 2)
                                {
                                    cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, RegistFailText(structT11.iErrorCode));
                                }
                                return;
                            }
                        }
                        else
                        {
                            // In mode 2 the new lot is added to the live stall and the list is
                            // redrawn. In the other modes the panel just records it.
                            Logger.Log("P_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC ");
                            sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC structT12 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC>(0);
                            if (iMode == 2)
                            {
                                panelStore.AddLiveLot(structT12);
                                CnEvent.SendEvent(new CnEvent(11, 0), new object[]
                                {
                                    6
                                });
                                panelStore.ShowListItem(true);
                            }
                            else
                            {
                                panelStore.RegistItem(structT12);
                            }
                            Send(false);
                            return;
                        }
                    }
                    else
                    {
                        string str3 = "P_FE2CL_PC_STREETSTALL_REP_CANCEL_FAIL ";
                        sP_FE2CL_PC_STREETSTALL_REP_CANCEL_FAIL structT13 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_CANCEL_FAIL>(0);
                        Logger.Log(str3 + structT13.iErrorCode.ToString());
                        Send(false);
                        return;
                    }
                }
                else
                {
                    // The cancel finished, so the window closes here, finishing the Exit or
                    // CloseStall request.
                    Logger.Log("P_FE2CL_PC_STREETSTALL_REP_CANCEL_SUCC ");
                    Send(false);
                    csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_CANCEL_SUCC>(0);
                    ReceiveExit();
                    return;
                }
            }
            else
            {
                // A failed ready shows the reason and closes the window, so no unaccepted stall
                // stays on screen.
                Logger.Log("P_FE2CL_PC_STREETSTALL_REP_READY_FAIL " + csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_READY_FAIL>(0).iErrorCode.ToString());
                Send(false);
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, ReadyFailText(csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_READY_FAIL>(0).iErrorCode));
                ReceiveExit();
                return;
            }
        }
        else
        {
            // A successful ready sets how many lots the stall may hold. ReceiveSetItem checks list
            // indexes against this value.
            Send(false);
            sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC structT14 = csSocketData.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC>(0);
            panelStore.SetReady(structT14);
            // Taken straight from the server. ReceiveSetItem allows list indexes 0 to iMaxSlot -
            // 1.
            iMaxSlot = structT14.iItemListCountMax;
            Logger.Log("P_FE2CL_PC_STREETSTALL_REP_READY_SUCC iMaxSlot " + iMaxSlot.ToString());
            CnEvent.SendEvent(new CnEvent(11, 0), new object[]
            {
                6
            });
            return;
        }
    }

    private void ReceiveSetItem(CnEvent myEvent)
    {
        // The payload order is inventory slot, item ID, item type, option, list index and price.
        int num = (int)myEvent[0];
        int iID = (int)myEvent[1];
        int iType = (int)myEvent[2];
        int iOpt = (int)myEvent[3];
        int iItemListNum = (int)myEvent[4];
        int iPrice = (int)myEvent[5];
        Logger.Log("SetItem ");
        sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM data = default(sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM);
        data.iItemInvenSlotNum = num;
        data.iItemListNum = iItemListNum;
        data.iPrice = iPrice;
        // ID and type are narrowed to short, so values outside -32768 to 32767 wrap. For example,
        // 40000 becomes -25536.
        data.Item.iID = (short)iID;
        data.Item.iOpt = iOpt;
        data.Item.iType = (short)iType;
        data.Item.iTimeLimit = 0;
        // The checks run in this order: own open stall, mode 2, mode 1, then the mode-0 slot
        // checks. Any other iMode value also reaches the slot checks.
        if (iMode == 0 && bOpenStroe)
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("Your store is already open. Take it down before changing what's in it."));
            return;
        }
        if (iMode == 2)
        {
            // If the stall has already closed, don't bother sending.
            StallManager.StallInfo info = StallManager.Get(iUserID);
            // A stall StallManager does not know about (null info) is treated as open, and the
            // request is sent.
            if (info != null && !info.IsOpen)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, StoreClosedText());
            }
            else
            {
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM)), 0x13000093, data);
                Send(true);
            }
            return;
        }
        if (iMode == 1)
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("This store belongs to another player. You can only add items to your own store."));
            return;
        }
        // iMaxSlot is still 0 when no ready-success reply has come in.
        if (iMaxSlot <= 0)
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("This store was never accepted. Close the window and set it up again inside a market area."));
            return;
        }
        // With 40 slots, list index 39 is accepted and index 40 is refused.
        if (iItemListNum >= iMaxSlot)
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("Your store is full.") + " (" + iMaxSlot.ToString() + ")");
            return;
        }
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM)), 0x13000093, data);
        Send(true);
    }

    /// <summary>
    /// The list index is sent without a local check. The server's reply decides, and a failure is
    /// only logged.
    /// </summary>
    private void ReceiveUnregist(CnEvent myEvent)
    {
        int iItemListNum = (int)myEvent[0];
        sP_CL2FE_PC_STREETSTALL_REQ_UNREGIST_ITEM data;
        data.iItemListNum = iItemListNum;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_UNREGIST_ITEM)), 0x13000094, data);
        Send(true);
    }

    /// <summary>
    /// Slot 0 of the event is the lot's list index and slot 1 is its price. ownstatus must already
    /// be set by ReceiveInitMode.
    /// </summary>
    private void ReceiveBuy(CnEvent myEvent)
    {
        int iItemListNum = (int)myEvent[0];
        int num = (int)myEvent[1];
        Logger.Log("ReceiveBuy(CnEvent myEvent) iItemListNum " + iItemListNum + " iCost " + num);
        // Asks the inventory handler for an empty slot. The answer comes back in slot 0, and a
        // negative value means there is none.
        CnEvent cnEvent = new CnEvent(5, 16, 6);
        CnEvent.SendEvent(cnEvent, new object[]
        {
            1,
            0
        });
        int num2 = (int)cnEvent[0];
        // The price check comes before the slot check. A price equal to the Taros held is allowed:
        // 100 Taros can buy a lot priced 100, but not one priced 101.
        if (num > ownstatus.iTaros)
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("You don't have enough Taros for that."));
            return;
        }
        if (num2 < 0)
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("Your inventory is full."));
            return;
        }
        if (num2 >= 0)
        {
            sP_CL2FE_PC_STREETSTALL_REQ_ITEM_BUY data;
            data.iEmptyInvenSlotNum = num2;
            data.iItemListNum = iItemListNum;
            // The seller is the stall owner ID saved in ReceiveInitMode.
            data.iStreetStallPC_ID = iUserID;
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_ITEM_BUY)), 0x13000097, data);
            Send(true);
        }
    }

    /// <summary>
    /// Sends the title packet and then the sale-start packet with the opener slot saved in
    /// ReceiveInitMode. There is one busy mark for both, and the sale-start reply clears it.
    /// </summary>
    private void ReceiveOpenStore(CnEvent myEvent)
    {
        sP_CL2FE_REQ_STREETSTALL_SET_TITLE data;
        data.szTitle = panelStore.StallTitle;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_STREETSTALL_SET_TITLE)), 0x130000BB, data);
        sP_CL2FE_PC_STREETSTALL_REQ_SALE_START data2;
        data2.iStreetStallItemInvenSlotNum = iStoreOpenItemSlot;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_PC_STREETSTALL_REQ_SALE_START)), 0x13000095, data2);
        Send(true);
    }

    /// <summary>
    /// In mode 2 nothing is passed on once the stall is known to be closed. Otherwise the item goes
    /// to pEquipItem for Update to pass on.
    /// </summary>
    private void ReceiveSetItemTaros(CnEvent myEvent)
    {
        int invenNum = (int)myEvent[0];
        if (iMode == 2)
        {
            StallManager.StallInfo info = StallManager.Get(iUserID);
            if (info != null && !info.IsOpen)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, StoreClosedText());
                return;
            }
        }
        pEquipItem = (PlayerInventoryItem)myEvent[1];
    }

    /// <summary>
    /// Acts only in mode 1, and only when the stall that changed is the one being viewed and its
    /// new state is 0. The window then shows a message and closes.
    /// </summary>
    private void ReceiceStoreStateChange(CnEvent myEvent)
    {
        if (iMode == 1)
        {
            int iPC_ID = (int)myEvent[0];
            int iStoreState = (int)myEvent[1];
            if (iUserID == iPC_ID && iStoreState == 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("Store Close"));
                ReceiveExit();
            }
        }
    }

    public void Cancel()
    {
    }

    /// <summary>
    /// Goes through Exit, so an unopened own stall still gets a cancel request.
    /// </summary>
    private void ReceiveGoToStuff(CnEvent myevent)
    {
        Exit();
    }

    /// <summary>
    /// Every request sets this and every handled reply clears it. The three panels get the same
    /// value, so their own input follows the same rule.
    /// </summary>
    private void Send(bool send)
    {
        bSend = send;
        panelStore.bSend = send;
        panelPC.bSend = send;
        panelEq.bSend = send;
    }

    private void ClickHelp()
    {
        CnEvent.SendEvent(new CnEvent(2, 21), new object[]
        {
            24
        });
    }

    /// <summary>
    /// Saves the slot for DeleteItemOk and opens a confirm box that names DeleteItemOk as its
    /// callback on this GameObject.
    /// </summary>
    public void DeleteItem(CnEvent myevent)
    {
        PlayerInventoryItem playerInventoryItem = (PlayerInventoryItem)myevent[1];
        iDeleteItem = playerInventoryItem.SlotID;
        cnSystemMessageElement cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 153, "DeleteItemOk");
        cnSystemMessageElement.IconTexture = playerInventoryItem.icon;
        // Only general items show a count, taken from iOpt.
        if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
        {
            cnSystemMessageElement.iDeleteNums = playerInventoryItem.iOpt;
        }
    }

    /// <summary>
    /// Uses the slot saved by DeleteItem, so a second DeleteItem before confirming replaces the
    /// target.
    /// </summary>
    private void DeleteItemOk()
    {
        sP_CL2FE_REQ_PC_ITEM_DELETE data;
        data.iSlotNum = iDeleteItem;
        data.eIL = 1;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE)), 0x13000019, data);
        Send(true);
    }

    /// <summary>
    /// Same flow as DeleteItem: the slot is saved and a confirm box names HammerItemOk as its
    /// callback.
    /// </summary>
    public void HammerItem(CnEvent myevent)
    {
        PlayerInventoryItem playerInventoryItem = (PlayerInventoryItem)myevent[1];
        iHammerItem = playerInventoryItem.SlotID;
        cnSystemMessageElement cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 257, "HammerItemOk");
        cnSystemMessageElement.IconTexture = playerInventoryItem.icon;
    }

    /// <summary>
    /// Sends the disassemble request for the slot HammerItem saved, and marks the window busy until
    /// a reply clears it.
    /// </summary>
    private void HammerItemOk()
    {
        sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM data;
        data.iItemSlot = iHammerItem;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM)), 0x130000A2, data);
        Send(true);
    }
}
