/*
 * Opens, tracks and closes the item popups of the inventory screens. Popup is the entry point: it
 * takes the UI mode, the slot type and the item in arrO[0], closes every open popup, works out the
 * popup type and whether the item counts as in or out, and then either opens an UnequipPopup or
 * hands over to SlotTypeInven. SlotTypeInven chooses a popup class by UI mode, item type and slot
 * type, and passes general items, and some chests, on to GeneralPopup for a second choice based on
 * their item table entry. Every popup that opens is added to popupList, which DrawPopupDlg draws
 * in order. Closing is deferred: HidePopup only queues a popup in hidepopupList, and it stays in
 * popupList until the static Update runs RemovePopup on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class PopupControll
{
    /// <summary>
    /// Popups now on screen, in the order they opened; an extra popup from SecondPopup is added
    /// after the one it stacks on.
    /// </summary>
    public static ArrayList popupList = new ArrayList();
    /// <summary>
    /// Popups queued by HidePopup for removal; Update processes the queue and then empties it.
    /// </summary>
    public static ArrayList hidepopupList = new ArrayList();
    /// <summary>
    /// Incremented with each popup added to popupList, decremented when a second popup is removed,
    /// and reset to 0 whenever the list is cleared; IsShowPopup uses popupList.Count instead.
    /// </summary>
    static int listNums = 0;

    public static TuringPopup recTuringPopup;

    /// <summary>
    /// Returns the opened popup, or null when no branch matches, such as an untradable item in
    /// Trade or Store mode or an unlisted slot type. arrO[0] must be a PlayerInventoryItem, and the
    /// whole arrO array is passed on to ShowPopup.
    /// </summary>
    static BagicPopup SlotTypeInven(int iUiMode, int slotType, ePopupType popType, eInout inout, Rect Pos, int iDepth, params System.Object[] arrO)
    {
        // The cast throws if arrO is empty or its first element is not a PlayerInventoryItem.
        Models.PlayerInventoryItem item = (Models.PlayerInventoryItem)arrO[0];

        switch (iUiMode)
        {
            // In Equip mode, Item-type entries get an EquipPopup plus first-use checks, chests and
            // general entries of table type 11 get a TuringPopup, other general items go to
            // GeneralPopup, and everything else gets an EquipPopup.
            case (int)GUIMode.eGui_Equip:
                {
                    if ((int)item.ItemType == (int)InventoryManagerScript.sItemType.eItemType_Item)
                    {
                        cnFirstUseSysManager.CheckCondition(5);

                        EquipPopup popup = new EquipPopup();
                        popupList.Add(popup);
                        listNums++;
                        // popup.info is read only after ShowPopup has run, so the checks below
                        // stay after this call.
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);

                        // The type name is matched against TextManager strings, and at most one of
                        // these three conditions is raised.
                        if (popup.info.TypeName == TextManager.GetStr("Shattergun")) cnFirstUseSysManager.CheckCondition(41);
                        else if (popup.info.TypeName == TextManager.GetStr("Rocket")) cnFirstUseSysManager.CheckCondition(42);
                        else if (popup.info.TypeName == TextManager.GetStr("Thrown")) cnFirstUseSysManager.CheckCondition(43);

                        // This chain is independent of the type-name chain, so one popup can raise
                        // a condition from each of the two chains.
                        if (popup.info.iTargetMode == (int)KForceSkill.eTargetMode.eTarget_SELF) cnFirstUseSysManager.CheckCondition(54);
                        else if (popup.info.iTargetMode == (int)KForceSkill.eTargetMode.eTarget_FriendAlways) cnFirstUseSysManager.CheckCondition(55);
                        else if (popup.info.iTargetMode == (int)KForceSkill.eTargetMode.eTarget_EnemyAlways) cnFirstUseSysManager.CheckCondition(56);

                        return popup;
                    }

                    else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                    {
                        // The chest table is fetched through an event; SendEvent fills evt[0],
                        // which is cast to ChestItemTableScript and indexed by the item's id.
                        CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eItemData, (int)cnEventMgr.eEventGroup.eItemData_Group_Output);
                        CnEvent.SendEvent(evt, new System.Object[] { (int)cnEventMgr.eEventItem.eItemData_Chest });
                        if (((ChestItemTableScript)evt[0]).m_pItemData[item.iID].m_iChestCheck == 0) cnFirstUseSysManager.CheckCondition(8);
                        TuringPopup popup = new TuringPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }

                    else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                    {
                        // The general item entry is looked up by item.iID; the arguments are the
                        // item kind, 0 and the id.
                        CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eItemData, (int)cnEventMgr.eEventGroup.eItemData_Group_Get);
                        CnEvent.SendEvent(evt, new System.Object[] { (int)cnEventMgr.eEventItem.eItemData_General, 0, item.iID });

                        GeneralItemElement data = (GeneralItemElement)evt[0];
                        // A null entry falls through to GeneralPopup, which repeats the lookup in
                        // Equip mode, breaks on null and returns null, so no popup opens.
                        if (data != null && data.m_iItemType == 11)
                        {
                            TuringPopup popup = new TuringPopup();
                            popupList.Add(popup);
                            listNums++;
                            popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                            return popup;
                        }

                        else
                        {
                            return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                        }


                    }

                    else
                    {
                        // Upper body, lower body and foot items raise one condition number, all
                        // other equipment raises another, and both then open an EquipPopup.
                        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_UpperBody ||
                            item.ItemType == InventoryManagerScript.sItemType.eItemType_LowerBody ||
                            item.ItemType == InventoryManagerScript.sItemType.eItemType_Foot)
                        {
                            cnFirstUseSysManager.CheckCondition(4);
                        }
                        else
                        {
                            cnFirstUseSysManager.CheckCondition(6);
                        }

                        EquipPopup popup = new EquipPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                }
            // In Bank mode, chests check the chest table and open a TuringPopup, general items go
            // to GeneralPopup (which gives an EquipPopup for Bank), and everything else gets an
            // EquipPopup.
            case (int)GUIMode.eGui_Bank:
                {
                    Logger.Log("bank " + item.ItemType);

                    if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                    {
                        CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eItemData, (int)cnEventMgr.eEventGroup.eItemData_Group_Output);
                        CnEvent.SendEvent(evt, new System.Object[] { (int)cnEventMgr.eEventItem.eItemData_Chest });
                        if (((ChestItemTableScript)evt[0]).m_pItemData[item.iID].m_iChestCheck == 0) cnFirstUseSysManager.CheckCondition(8);
                        TuringPopup popup = new TuringPopup();
                        popupList.Add(popup);
                        listNums++;
                        // Fixed Bank mode and eBank type are passed here; when called from Popup
                        // these equal the arguments anyway.
                        popup.ShowPopup((int)GUIMode.eGui_Bank, (int)ePopupType.eBank, inout, Pos, iDepth, arrO);
                        return popup;
                    }

                    else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                    {
                        return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                    }

                    else
                    {
                        EquipPopup popup = new EquipPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                }
            // In Email mode, chests open a GumPopup straight away, without the chest-table check
            // the other modes make.
            case (int)GUIMode.eGui_Email:
                {
                    Logger.Log("iUiMode == (int)GUIMode.eGui_Email");
                    if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                    {
                        GumPopup popup = new GumPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                    else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                    {
                        return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                    }
                    else
                    {
                        EquipPopup popup = new EquipPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                }
            // In Trade mode, an item shown as "Not tradable" gets system message 176 with its icon
            // and null is returned, so nothing is added to popupList; cash items skip this test.
            case (int)GUIMode.eGui_Trade:
                {
                    cnItemDisplayInfo itemInfo = new cnItemDisplayInfo();
                    itemInfo.SetData((int)item.ItemType, item.iID, item.iOpt);
                    if (item.ItemType != InventoryManagerScript.sItemType.eItemType_Cash &&
                        itemInfo.Trade == TextManager.GetStr("Not tradable"))
                    {
                        var sys = cnSystemMessageManager.SendSystemMessageBox(null, 176);
                        sys.IconTexture = itemInfo.Icon;
                        return null;
                    }

                    if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                    {
                        GumPopup popup = new GumPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                    else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                    {
                        return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                    }
                    else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Cash)
                    {
                        CacuPopup popup = new CacuPopup();
                        popupList.Add(popup);
                        listNums++;
                        // Cash items always open as eIn, whatever in/out direction the slot gave.
                        popup.ShowPopup(iUiMode, (int)popType, eInout.eIn, Pos, iDepth, arrO);
                        return popup;
                    }
                    else
                    {
                        EquipPopup popup = new EquipPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                }
            // In Vendor mode, the eReVendor type, which Popup sets for items in the Re_Vendor
            // slot, opens an EquipPopup for every item type before any of the chest or general
            // checks.
            case (int)GUIMode.eGui_Vendor:
                {
                    if (popType == ePopupType.eReVendor)
                    {
                        EquipPopup popup = new EquipPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }

                    if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                    {
                        CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eItemData, (int)cnEventMgr.eEventGroup.eItemData_Group_Output);
                        CnEvent.SendEvent(evt, new System.Object[] { (int)cnEventMgr.eEventItem.eItemData_Chest });
                        if (((ChestItemTableScript)evt[0]).m_pItemData[item.iID].m_iChestCheck == 0) cnFirstUseSysManager.CheckCondition(8);
                        TuringPopup popup = new TuringPopup();
                        popupList.Add(popup);
                        listNums++;
                        // The popup type here is eTrade, not the vendor type passed in.
                        popup.ShowPopup(0/*eGui_Equip*/, (int)ePopupType.eTrade, inout, Pos, iDepth, arrO);
                        return popup;
                    }

                    else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                    {
                        return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                    }

                    else
                    {
                        EquipPopup popup = new EquipPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                }
            case (int)GUIMode.eGui_Store:
                {
                    Logger.Log("iUiMode == (int)GUIMode.eGui_Store slotType " + slotType);

                    if (arrO.Length >= 4)
                    {
                        int type = (int)arrO[3];
                    }

                    // Store mode repeats the Trade tradability check, with the same message 176
                    // and null result.
                    cnItemDisplayInfo itemInfo = new cnItemDisplayInfo();
                    itemInfo.SetData((int)item.ItemType, item.iID, item.iOpt);
                    if (item.ItemType != InventoryManagerScript.sItemType.eItemType_Cash &&
                         itemInfo.Trade == TextManager.GetStr("Not tradable"))
                    {
                        var sys = cnSystemMessageManager.SendSystemMessageBox(null, 176);
                        sys.IconTexture = itemInfo.Icon;
                        return null;
                    }

                    // Only the store, inventory and user-store slots open a popup; any other slot
                    // reaches the break and returns null.
                    switch (slotType)
                    {
                        case (int)eSlotType.eSlotType_Store:
                            {
                                if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General ||
                                   item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                                {
                                    return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                                }
                                else
                                {
                                    EquipPopup popup = new EquipPopup();
                                    popupList.Add(popup);
                                    listNums++;
                                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                    return popup;
                                }
                            }
                        case (int)eSlotType.eSlotType_Inven:
                            {
                                // Every item in an inventory slot goes to GeneralPopup, equipment
                                // included; its Store case then opens a GumPopup for the Inven
                                // slot whatever the item type.
                                return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                            }
                        case (int)eSlotType.eSlotType_UserStore:
                            {
                                Logger.Log("slotType == (int)eSlotType.eSlotType_UserStore");
                                if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General ||
                                    item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                                {
                                    return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                                }
                                else
                                {
                                    EquipPopup popup = new EquipPopup();
                                    popupList.Add(popup);
                                    listNums++;
                                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                    return popup;
                                }
                            }
                    }
                    break;
                }
            // In Combi mode, only the inventory, source and catalyst slots open a popup here; the
            // Combi slot itself is handled earlier in Popup with an UnequipPopup.
            case (int)GUIMode.eGui_Combi:
                {
                    switch (slotType)
                    {
                        case (int)eSlotType.eSlotType_Inven:
                        case (int)eSlotType.eSlotType_Source:
                        case (int)eSlotType.eSlotType_Catalyst:
                            if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest ||
                                item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                            {
                                TuringPopup popup = new TuringPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                            else
                            {
                                EquipPopup popup = new EquipPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                    }
                    break;
                }
            case (int)GUIMode.eGui_Enchant:
                {
                    switch (slotType)
                    {
                        case (int)eSlotType.eSlotType_Inven:
                        case (int)eSlotType.eSlotType_EnchantSource:
                            {
                                if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                                {
                                    TuringPopup popup = new TuringPopup();
                                    popupList.Add(popup);
                                    listNums++;
                                    // Chests in these slots are shown with the eTrade type rather
                                    // than the enchant type.
                                    popup.ShowPopup(iUiMode, (int)ePopupType.eTrade, inout, Pos, iDepth, arrO);
                                    return popup;
                                }
                                else if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                                {
                                    TuringPopup popup = new TuringPopup();
                                    popupList.Add(popup);
                                    listNums++;
                                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);

                                    // After the popup is shown, a UI-data event tells through its
                                    // bool evt[0] whether the enchant stone ids apply; the cast
                                    // throws if evt[0] is not a bool.
                                    CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eUIData, (int)cnEventMgr.eEventGroup.eUIData_Group_Output, (int)cnEventMgr.eEventItem.eItemData_UI);
                                    CnEvent.SendEvent(evt);

                                    if ((bool)evt[0])
                                    {
                                        CnEvent evt1 = new CnEvent((int)cnEventMgr.eEventType.eUIData, (int)cnEventMgr.eEventGroup.eUIData_Group_Output, (int)cnEventMgr.eEventItem.eItemData_UI_Enchant_ItemID);
                                        CnEvent.SendEvent(evt1);
                                        int iMiniEnchantStoneID = (int)evt1[0];

                                        CnEvent evt2 = new CnEvent((int)cnEventMgr.eEventType.eUIData, (int)cnEventMgr.eEventGroup.eUIData_Group_Output, (int)cnEventMgr.eEventItem.eItemData_UI_Enchant_ItemID1);
                                        CnEvent.SendEvent(evt2);
                                        int iTempEnchantStoneID = (int)evt2[0];

                                        // Example: if item.iID matches the first stone id the code
                                        // is 2, if it matches the second it is 3, otherwise it is
                                        // 1; when both ids equal the item id, the first match wins
                                        // and gives 2.
                                        if (item.iID == iMiniEnchantStoneID) popup.iEnchantCode = 2;

                                        else if (item.iID == iTempEnchantStoneID) popup.iEnchantCode = 3;

                                        else popup.iEnchantCode = 1;

                                    }

                                    else popup.iEnchantCode = 1;
                                    return popup;
                                }
                                else
                                {
                                    EquipPopup popup = new EquipPopup();
                                    popupList.Add(popup);
                                    listNums++;
                                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                    return popup;
                                }
                            }
                        case (int)eSlotType.eSlotType_EnchantResult:
                        case (int)eSlotType.eSlotType_EnchantStrip:
                        case (int)eSlotType.eSlotType_EnchantStone:
                        case (int)eSlotType.eSlotType_EnchantHeight:
                            {
                                // Result, strip, stone and height slots always open a TuringPopup,
                                // whatever the item type.
                                TuringPopup popup = new TuringPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                    }
                    break;
                }
            case (int)GUIMode.eGui_EnchantPreview:
                {
                    // Enchant preview always opens an EquipPopup, whatever the slot or item type.
                    EquipPopup popup = new EquipPopup();
                    popupList.Add(popup);
                    listNums++;
                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                    return popup;
                }
            case (int)GUIMode.eGui_Dismantle:
                // Example: a general item in the inventory slot goes to GeneralPopup and gets a
                // GumPopup, but the same item in the break slot fails the inner test, passes the
                // slot test below and gets an EquipPopup.
                if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General ||
                    item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                {
                    if (slotType == (int)eSlotType.eSlotType_Inven) return GeneralPopup(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
                }

                if (slotType == (int)eSlotType.eSlotType_Inven ||
                    slotType == (int)eSlotType.eSlotType_BreakSlot ||
                    Helpers.DismantleHelper.IsBreakSlotType(slotType))
                {
                    EquipPopup popup1 = new EquipPopup();
                    popupList.Add(popup1);
                    listNums++;
                    popup1.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                    return popup1;
                }
                break;
        }

        // Reached by each break above and by UI modes with no case, so the caller gets null and no
        // popup is listed.
        return null;
    }

    /// <summary>
    /// Public entry for the first popup of an item; returns null for Nano items and whenever
    /// SlotTypeInven finds no match.
    /// </summary>
    public static BagicPopup Popup(int iUiMode, int slotType, Rect Pos, int iDepth, params System.Object[] arrO)
    {
        // HideAll runs before the Nano check, so clicking a Nano item still closes every open
        // popup.
        HideAll();

        Models.PlayerInventoryItem item = (Models.PlayerInventoryItem)arrO[0];
        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Nano) return null;
        // The direction is eIn only for items in the inventory slot; an item in any other slot is
        // eOut.
        eInout inout = eInout.eIn;

        if (item.iSlotType != (int)eSlotType.eSlotType_Inven)
            inout = eInout.eOut;

        // UI modes with no case below keep eEquip as their popup type.
        ePopupType popType = ePopupType.eEquip;

        switch (iUiMode)
        {
            case (int)GUIMode.eGui_Equip:
                popType = ePopupType.eEquip;
                break;
            case (int)GUIMode.eGui_Bank:
                popType = ePopupType.eBank;
                // Bank output-slot items (the bag's, where the vault's items come out) count as
                // incoming; the vault's own stay outgoing.
                if (item.iSlotType == (int)eSlotType.eSlotType_Output)
                    inout = eInout.eIn;
                break;
            case (int)GUIMode.eGui_Trade:
                popType = ePopupType.eTrade;
                break;
            case (int)GUIMode.eGui_Vendor:
                popType = ePopupType.eVendor;
                // The Re_Vendor slot switches the type to eReVendor, and SlotTypeInven always
                // opens an EquipPopup for that type.
                if (item.iSlotType == (int)eSlotType.eSlotType_Re_Vendor)
                    popType = ePopupType.eReVendor;
                break;
            case (int)GUIMode.eGui_Email:
                popType = ePopupType.eEmail;
                break;
            case (int)GUIMode.eGui_Store:
                popType = ePopupType.eStroe;
                break;
            case (int)GUIMode.eGui_Combi:
                popType = ePopupType.eCombi;
                break;
            case (int)GUIMode.eGui_Enchant:
                popType = ePopupType.eEnchant;
                break;
            case (int)GUIMode.eGui_EnchantPreview:
                popType = ePopupType.eEnchantPreview;
                break;
            case (int)GUIMode.eGui_Dismantle:
                popType = ePopupType.eDismantle;
                break;
        }

        // Items flagged isOtherItem never get an UnequipPopup and always go through SlotTypeInven.
        if (!item.isOtherItem)
        {
            // The player's own item in the Equip slot in Equip mode, or in the Combi slot in Combi
            // mode, opens an UnequipPopup instead of the usual choice.
            if (slotType == (int)eSlotType.eSlotType_Equip && iUiMode == (int)GUIMode.eGui_Equip)
            {
                var unequipPopup = new UnequipPopup();
                popupList.Add(unequipPopup);
                listNums++;
                unequipPopup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                return unequipPopup;
            }

            else if (slotType == (int)eSlotType.eSlotType_Combi && iUiMode == (int)GUIMode.eGui_Combi)
            {
                var unequipPopup = new UnequipPopup();
                popupList.Add(unequipPopup);
                listNums++;
                unequipPopup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                return unequipPopup;
            }
        }

        return SlotTypeInven(iUiMode, slotType, popType, inout, Pos, iDepth, arrO);
    }

    /// <summary>
    /// Opens an extra EquipPopup next to the current one without calling HideAll; returns false
    /// only for Nano items. eIn gives the eEquip type and any other direction gives eEquipInInven.
    /// </summary>
    public static bool SecondPopup(int iUiMode, int slotType, Rect Pos, int iDepth, eInout inoutVal, params System.Object[] arrO)
    {
        Models.PlayerInventoryItem item = (Models.PlayerInventoryItem)arrO[0];
        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Nano) return false;

        ePopupType popType = (inoutVal == eInout.eIn) ? ePopupType.eEquip : ePopupType.eEquipInInven;
		EquipPopup popup = new EquipPopup();
		popupList.Add(popup);
		// The flag is set before ShowPopup, and RemovePopup reads it to remove this popup alone
		// rather than the whole list.
		popup.bSecondPopup = true;
		listNums++;
		popup.ShowPopup(iUiMode, (int)popType, inoutVal, Pos, iDepth, arrO);

        return true;
    }

    /// <summary>
    /// Second-level choice for general items, and chests from some callers, keyed on the item's
    /// table entry and the slot; returns null when the entry is missing, the vendor rule refuses
    /// the item, or the slot has no case.
    /// </summary>
    static BagicPopup GeneralPopup(int iUiMode, int slotType, ePopupType popType, eInout inout, Rect Pos, int iDepth, params System.Object[] arrO)
    {
        Models.PlayerInventoryItem item = (Models.PlayerInventoryItem)arrO[0];

        switch (iUiMode)
        {
            case (int)GUIMode.eGui_Equip:
                {
                    CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eItemData, (int)cnEventMgr.eEventGroup.eItemData_Group_Get);
                    CnEvent.SendEvent(evt, new System.Object[] { (int)cnEventMgr.eEventItem.eItemData_General, 0, item.iID });

                    GeneralItemElement data = (GeneralItemElement)evt[0];
                    // An id with no general item entry gives null data; the break leads to the
                    // null return, as the popups cannot show an item without its entry.
                    if (data == null)
                        break;
                    // Table type 3 raises condition 10 and opens a GumPopup; the types tested next
                    // open a TuringPopup; any other type opens a GumPopup, with type 1 also
                    // raising condition 7.
                    if (data.m_iItemType == 3)
                    {
                        cnFirstUseSysManager.CheckCondition(10);
                        GumPopup popup = new GumPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                    else if (data.m_iItemType == 4 || data.m_iItemType == 5 || data.m_iItemType == 8 ||
                        data.m_iItemType == 7 || data.m_iItemType == 9 || data.m_iItemType == 12
                        || data.m_iItemType == 17 ||
                        FMBoostManager.IsBoosterItemType(data.m_iItemType))
                    {
                        // Also reached by any type that FMBoostManager.IsBoosterItemType accepts,
                        // besides the listed numbers.
                        TuringPopup popup = new TuringPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                    else
                    {
                        if (data.m_iItemType == 1) cnFirstUseSysManager.CheckCondition(7);
                        GumPopup popup = new GumPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                }
            case (int)GUIMode.eGui_Bank:
                {
                    // General items in the bank open an EquipPopup, not a GumPopup.
                    EquipPopup popup = new EquipPopup();
                    popupList.Add(popup);
                    listNums++;
                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                    return popup;
                }
            case (int)GUIMode.eGui_Trade:
                {
                    CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eItemData, (int)cnEventMgr.eEventGroup.eItemData_Group_Get);
                    CnEvent.SendEvent(evt, new System.Object[] { (int)cnEventMgr.eEventItem.eItemData_General, 0, item.iID });
                    GeneralItemElement data = (GeneralItemElement)evt[0];
                    if (data == null)
                        break;
                    if (data.m_iTradeAble == 0) 
                    {
                        // The message does not stop the call; a GumPopup still opens below.
                        cnSystemMessageManager.SendSystemMessageBox(null, 186);
                    }
                    // Both branches open a GumPopup with the same arguments.
                    if (data.m_iItemType == 3)
                    {
                        GumPopup popup = new GumPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                    else
                    {
                        GumPopup popup = new GumPopup();
                        popupList.Add(popup);
                        listNums++;
                        popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                        return popup;
                    }
                }
            case (int)GUIMode.eGui_Vendor:
                {
                    CnEvent evt = new CnEvent((int)cnEventMgr.eEventType.eItemData, (int)cnEventMgr.eEventGroup.eItemData_Group_Get);
                    CnEvent.SendEvent(evt, new System.Object[] { (int)cnEventMgr.eEventItem.eItemData_General, 0, item.iID });
                    GeneralItemElement data = (GeneralItemElement)evt[0];

                    // && binds tighter than ||, so this reads data == null || (m_iSellAble <= 0 &&
                    // inout != eOut). Example: sellable 0 with eOut opens the popup, while
                    // sellable 0 with eIn returns null.
                    if (data == null || data.m_iSellAble <= 0 && inout != eInout.eOut)
                        break;

                    GumPopup popup = new GumPopup();
                    popupList.Add(popup);
                    listNums++;
                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                    return popup;
                }
            case (int)GUIMode.eGui_Email:
                {
                    GumPopup popup = new GumPopup();
                    popupList.Add(popup);
                    listNums++;
                    popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                    return popup;
                }
            case (int)GUIMode.eGui_Store:
                {
                    // In the store, an inventory slot gives a GumPopup, while store and user-store
                    // slots give a TuringPopup.
                    switch (slotType)
                    {
                        case (int)eSlotType.eSlotType_Inven:
                            {
                                GumPopup popup = new GumPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                        case (int)eSlotType.eSlotType_Store:
                            {
                                TuringPopup popup = new TuringPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                        case (int)eSlotType.eSlotType_UserStore:
                            {
                                TuringPopup popup = new TuringPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                    }
                    break;
                }
            case (int)GUIMode.eGui_Combi:
                {
                    switch (slotType)
                    {
                        case (int)eSlotType.eSlotType_Inven:
                            {
                                GumPopup popup = new GumPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                    }
                    break;
                }
            case (int)GUIMode.eGui_Enchant:
            case (int)GUIMode.eGui_Dismantle:
                {
                    // Enchant and Dismantle share this case, and only the inventory slot opens a
                    // popup.
                    switch (slotType)
                    {
                        case (int)eSlotType.eSlotType_Inven:
                            {
                                GumPopup popup = new GumPopup();
                                popupList.Add(popup);
                                listNums++;
                                popup.ShowPopup(iUiMode, (int)popType, inout, Pos, iDepth, arrO);
                                return popup;
                            }
                    }
                    break;
                }
        }
        return null;
    }

    /// <summary>
    /// Closing is split in two: FireClose and the flag resets happen now, but the popup stays in
    /// popupList, and is still drawn and counted by IsShowPopup, until the next Update removes it.
    /// </summary>
    public static void HidePopup(BagicPopup popup)
    {
        SoundUtil.Playsound("Close_Screen");
        hidepopupList.Add(popup);
        Cached.InventoryManagerScript.isInspectingItem = false;
        showEquipped = true;
        popup.FireClose();
    }

    /// <summary>
    /// A second popup is removed alone; any other popup takes down everything listed, including a
    /// second popup stacked on top of it.
    /// </summary>
    static void RemovePopup(BagicPopup popup)
    {
        if (popup.bSecondPopup)
		{
			BagicPopup removePopup = null;
			foreach (BagicPopup bp in popupList)
			{
				if (bp == popup)
				{ 
					bp.RemoveTry();
					removePopup = bp;
					break;
				}
			}
			// If the popup is not found, removePopup stays null, and ArrayList.Remove leaves the
			// list unchanged when there is no null element.
			popupList.Remove(removePopup);
			listNums--;
		}
        else
		{         
			popup.RemoveTry();
			// RemoveTry is called on every listed popup before the list is cleared, so none is
			// left in popupList.
			foreach (BagicPopup bp in popupList)
			{
				if (bp != null) bp.RemoveTry();
			}
			popupList.Clear();
			listNums = 0;          
		}
    }

    /// <summary>
    /// Closes and removes every listed popup at once, with no queue; hidepopupList is left alone,
    /// so popups queued earlier are still passed to RemovePopup on the next Update.
    /// </summary>
    public static void HideAll()
    {
        foreach (BagicPopup bp in popupList)
        {
            if (bp != null) bp.FireClose();
            bp.RemoveTry();
        }
        popupList.Clear();
        listNums = 0;
        // Resets the same flags as HidePopup, so closing through either path leaves them in the
        // same state.
        Cached.InventoryManagerScript.isInspectingItem = false;
        showEquipped = true;
    }

    /// <summary>
    /// True while popupList holds anything, including popups already hidden but not yet removed by
    /// Update.
    /// </summary>
    static public bool IsShowPopup()
    {
        if (popupList.Count > 0) return true;
        else return false;
    }
    /// <summary>
    /// With a system popup up, GUI.enabled is false, so the popups are drawn but their controls do
    /// not respond; the value set here stays in effect after the call returns.
    /// </summary>
    static public void DrawPopupDlg()
    {
        bool isSysPop = cnSystemMessageManager.IsSysPopUp();

        if (isSysPop)
            GUI.enabled = false;
        else
            GUI.enabled = true;

        foreach (BagicPopup bp in popupList)
        {
            if (bp != null) bp.DrawPopup();
        }

        // Overlays are drawn in a second pass, after every popup, so in IMGUI each overlay appears
        // over all popups rather than only its own.
        foreach (BagicPopup bp in popupList)
        {
            if (bp != null) bp.DrawTryonOverlay();
        }
    }
    /// <summary>
    /// Hidden popups leave popupList only when this runs, so it has to be called regularly.
    /// RemovePopup changes popupList and not hidepopupList, which lets this loop iterate the queue
    /// safely.
    /// </summary>
    static public void Update()
    {
        foreach (BagicPopup bp in hidepopupList)
        {
            RemovePopup(bp);
        }
        // Emptied after the loop, so each queued popup is processed once.
        hidepopupList.Clear();
    }

    /// <summary>
    /// Set back to true by HidePopup and HideAll whenever popups close.
    /// </summary>
    public static bool showEquipped = true;
    public static bool showAtCenter = false;

}
