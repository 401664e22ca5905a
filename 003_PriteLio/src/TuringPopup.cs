/*
 * Shows an item-info popup for one inventory item and its action buttons. ShowPopup reads the
 * clicked item from arrO[0] and the inventory script from arrO[2], places and sizes the window,
 * and loads the dialog background. For a chest it sends a chest-content request and registers
 * itself in PopupControll.recTuringPopup before sending. BuildChestContents later fills the
 * parallel lists chestDropItems and chestDropVariants, sorts them and grows the window; for other
 * items the bump starts at once. DrawPopup runs every GUI pass: it draws the header, then the
 * chest grid or a plain bump, then UpdateBut, whose buttons send CnEvent messages and hide the
 * popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Helpers;

/// <summary>
/// Popup state lives in instance fields, so ShowPopup must run before the first DrawPopup;
/// otherwise mClickItem, info, skin and the styles are unset.
/// </summary>
public class TuringPopup : BagicPopup
{
    /// <summary>
    /// Default size 310x235; ShowPopup keeps this size when auto-placing and sets it again when
    /// given an explicit position.
    /// </summary>
    public Rect rectWindow = new Rect(0, 0, 310, 235);

    public SlicedTexture2D ItemDlgBg;

    /// <summary>
    /// A slot that holds several variants shows each one for 0.55 s, in a loop driven by Time.time.
    /// </summary>
    const float chestVariantCycleTime = 0.55f;
    /// <summary>
    /// Over the first and last 0.18 s of each 0.55 s step, the icon alpha ramps between
    /// chestVariantMinAlpha and full opacity.
    /// </summary>
    const float chestVariantFadeTime = 0.18f;
    const float chestVariantMinAlpha = 0.15f;
    /// <summary>
    /// Grid slots are 45 px squares, 6 per row; the scroll pane shows at most 5 rows before a
    /// scrollbar appears.
    /// </summary>
    const float chestSlotSize = 45f;
    const int chestSlotsPerRow = 6;
    const int chestMaxVisibleRows = 5;
    const float chestScrollBarWidth = 16f;
    /// <summary>
    /// With a scrollbar, the pane moves 8 px left so the wider pane still fits the dialog.
    /// </summary>
    const float chestScrollShift = 8f;
    /// <summary>
    /// Matches the ranks 0 to 8 that ChestSortRank returns.
    /// </summary>
    const int chestSortRankCount = 9;

    /// <summary>
    /// Height of the dialog before any chest rows are added. It is captured only while still zero
    /// or below, so it keeps the first popup height for the life of this instance.
    /// </summary>
    float ogDlgHeight;

    /// <summary>
    /// Holds one representative item per displayed slot. Index i lines up with chestDropVariants[i]
    /// for every i, and SortChestContents keeps that alignment.
    /// </summary>
    public List<Models.PlayerInventoryItem> chestDropItems = new List<Models.PlayerInventoryItem>();
    // Parallel to chestDropItems; drops that share a variant group share one slot.
    List<List<Models.PlayerInventoryItem>> chestDropVariants = new List<List<Models.PlayerInventoryItem>>();

    GUIStyle chestContentLabelStyle;

    Rect chestContentLabelRect;
    /// <summary>
    /// Reset to zero by each BuildChestContents so a new chest starts at the top of the grid.
    /// </summary>
    Vector2 chestScrollPos = Vector2.zero;

    public bool isClose = false;

    public GUISkin skin;
    public Rect rectIcon;
    public Rect rectName;
    public Rect rectLevel;
    public Rect rectComment;
    public Rect rectClose;
    public Rect rectTrashBut;
    public Rect rectEquipBut;
    public Rect rectBankBut;
    public Vector2 vecInPos;
    public Vector2 vecOutPos;
    public GUIStyle window;
    GUIStyle close;
    GUIStyle Trash;
    GUIStyle leftLabel;
    cnItemDisplayInfo info;
    /// <summary>
    /// Used only when popupType is 9: codes 1 and 2 attach to slot type 22, and code 3 attaches to
    /// slot type 23.
    /// </summary>
    public int iEnchantCode;

    /// <summary>
    /// arrO must hold the clicked PlayerInventoryItem at index 0 and the InventoryManagerScript at
    /// index 2. A Pos.x of -1 requests automatic placement.
    /// </summary>
    public void ShowPopup(int iUiMode, int iPopupType, eInout inout, Rect Pos, int iDepth, object[] arrO)
    {
        global::SoundUtil.Playsound("Open_Screen");
        script = (InventoryManagerScript)arrO[2];
        skin = script.FFGuiSkin;
        window = skin.GetStyle("usedlg");

        close = skin.GetStyle("closebut");
        Trash = skin.GetStyle("trashbut");
        leftLabel = skin.GetStyle("leftLabel");

        uiMode = iUiMode;
        popupType = iPopupType;
        depth = iDepth;
        vecInPos = new Vector2(610, 90);
        vecOutPos = new Vector2(200, 90);

        mClickItem = (Models.PlayerInventoryItem)arrO[0];
        info = new cnItemDisplayInfo();
        // info supplies the icon, name, level and description that DrawPopup shows.
        info.SetData((int)mClickItem.ItemType, mClickItem.iID, 0);

        mInout = inout;
        // Auto-placement centres the reference layout on larger screens. With a 1280-wide screen
        // and an iWidth of 1024, addX is (1280-1024)/2 = 128, so an eIn popup lands at x = 610+128
        // = 738.
        if (Pos.x == -1)
        {
            int addX = 0, addY = 0;

            if (Screen.width > InventoryManagerScript.iWidth)
            {
                addX = (Screen.width - InventoryManagerScript.iWidth) / 2;
            }

            if (Screen.height > InventoryManagerScript.iHeight)
            {
                addY = (Screen.height - InventoryManagerScript.iHeight) / 2;
            }

            if (mInout == eInout.eIn)
            {
                rectWindow = new Rect(vecInPos.x + addX, vecInPos.y + addY, rectWindow.width, rectWindow.height);
            }
            else
            {
                rectWindow = new Rect(vecOutPos.x + addX, vecOutPos.y + addY, rectWindow.width, rectWindow.height);
            }

            Logger.Log("mInout " + mInout + " rectWindow " + rectWindow + " mClickItem.ItemType " + mClickItem.ItemType + " popupType " + popupType);
        }
        else
        {
            // An explicit position resets the size to 310x235 before CenterIfAsked, so any growth
            // left from an earlier chest is discarded.
            rectWindow = new Rect(Pos.x, Pos.y, 310f, 235f);
            rectWindow = BagicPopup.CenterIfAsked(rectWindow, Pos);
        }

        rectIcon = new Rect(16, 12, 68, 68);
        rectName = new Rect(82, 16, 170, 40);
        rectLevel = new Rect(82, 50, 170, 20);
        rectComment = new Rect(12, 95, 280, 40);
        rectClose = new Rect(277, 0, 32, 32);
        rectTrashBut = new Rect(10, 180, 32, 32);
        rectEquipBut = new Rect(160, 180, 130, 28);
        rectBankBut = new Rect(140, 180, 150, 28);

        // The style's own background is cleared so that only ItemDlgBg, drawn in DrawPopup, forms
        // the dialog frame.
        window.normal.background = null;

        // Copies leftLabel so the chest caption style has its own instance.
        chestContentLabelStyle = new GUIStyle(leftLabel);
		chestContentLabelRect = new Rect(12f, 135f, 280f, 40f);

        ItemDlgBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/userdlg.png", typeof(Texture2D), true, true) as Texture2D, 0, 0, 105, 109);

        // Chests wait for BuildChestContents to start the bump once the contents arrive. The
        // inventory slot is sent only for items that sit in the Inven slot type, and -1 stands for
        // none.
        if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
        {
            SendChestContentRequest(mClickItem.iID, mClickItem.iSlotType == (int)InventoryStatus.Inven ? mClickItem.SlotID : -1);
        }
        else
        {
            StartBump(rectWindow);
        }

        // Runs after the request has been sent, so the base height is in place before
        // BuildChestContents uses it, as long as the reply is handled later.
        if (ogDlgHeight <= 0)
        {
            ogDlgHeight = rectWindow.height;
        }
    }

    public void SendChestContentRequest(int chestItemID)
    {
        SendChestContentRequest(chestItemID, -1);
    }

    /// <summary>
    /// Packs the chest id into the low 16 bits and invenSlot+1 into the upper bits, so a zero upper
    /// half means no slot. For chest 300 in slot 4 the value is 300 | (5 &lt;&lt; 16) = 327980.
    /// Chest ids above 65535 lose their high bits to the mask.
    /// </summary>
    public void SendChestContentRequest(int chestItemID, int invenSlot)
    {
        PopupControll.recTuringPopup = this;

        int packed = chestItemID & 0xFFFF;
        // The upper bound keeps invenSlot+1 within 16 bits.
        if (invenSlot >= 0 && invenSlot < ushort.MaxValue - 1)
        {
            packed |= (invenSlot + 1) << 16;
        }

        sP_CL2FE_REQ_ITEM_CHEST_CONTENT ChestContent = new sP_CL2FE_REQ_ITEM_CHEST_CONTENT
        {
            reqChestID = packed
        };

        // The packet size comes from the marshalled struct layout.
        CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_CHEST_CONTENT)),
            (int)EGAME_PROTOCOL.EP_CL2FE_REQ_ITEM_CHEST_CONTENT,
            ChestContent);
    }

    /// <summary>
    /// Coroutine that sets the window height five times, 0.2 s apart, to ogDlgHeight plus 55 px for
    /// each grid row. For example, 7 items make ceil(7/6) = 2 rows, which adds 110 px.
    /// </summary>
    IEnumerator adjustWindowHeight()
    {
        for (int i = 0; i < chestMaxVisibleRows; ++i)
        {
            int numNewRows = (chestDropItems.Count + chestSlotsPerRow - 1) / chestSlotsPerRow;
            rectWindow = new Rect(rectWindow.x, rectWindow.y, rectWindow.width, ogDlgHeight + (45 + 10) * numNewRows);
            yield return new WaitForSeconds(0.2f);
        }

        yield return null;
    }

    /// <summary>
    /// Rebuilds the chest grid from the server drop list. It skips empty entries (iID of 0 or
    /// below), removes duplicates of the same type and id, merges drops that share a positive
    /// iTimeLimit into one cycling slot, sorts the slots, and then grows and re-bumps the window.
    /// </summary>
    public void BuildChestContents(sItemBase[] aChestDrops)
    {
        chestDropItems.Clear();
        chestDropVariants.Clear();

        // Visuals to show - (itemType << 32) | itemId
        List<long> chestVisualsToShow = new List<long>();
        List<int> chestVisualGroups = new List<int>();

        for (int i = 0; i < aChestDrops.Length; i++)
        {
            sItemBase dropItem = aChestDrops[i];
            if (dropItem.iID <= 0)
            {
                continue;
            }

            // The uint cast stops a sign-extended id from overwriting the type bits in the upper
            // 32 bits of the key.
            long visualID = ((long)dropItem.iType << 32) | (uint)dropItem.iID;

            // A linear Contains check keeps only the first drop with each type and id pair.
            if (!chestVisualsToShow.Contains(visualID))
            {
                chestVisualsToShow.Add(visualID);

                Models.PlayerInventoryItem invItem = new Models.PlayerInventoryItem
                {
                    ItemType = (InventoryManagerScript.sItemType)dropItem.iType,
                    iID = dropItem.iID,
                    iOpt = dropItem.iOpt,

                    icon = global::AvatarUtil.GetIconTexture(ItemHelper.GetIconElement(dropItem.iType, dropItem.iID), 0),
                    isOtherItem = true
                };

                int timeLimit = dropItem.iTimeLimit;
				// iTimeLimit serves as the grouping key. Values of 0 or below never search the
				// list, so each such drop gets its own slot even though that value is still added
				// to chestVisualGroups.
				int variantGroup = timeLimit > 0 ? chestVisualGroups.IndexOf(timeLimit) : -1;
				if (variantGroup >= 0)
				{
					chestDropVariants[variantGroup].Add(invItem);
				}
				else
				{
					// chestVisualGroups, chestDropItems and chestDropVariants grow together here,
					// so a group index is also a slot index into chestDropVariants.
					chestVisualGroups.Add(timeLimit);
					chestDropItems.Add(invItem);
					List<Models.PlayerInventoryItem> variants = new List<Models.PlayerInventoryItem>();
					variants.Add(invItem);
					chestDropVariants.Add(variants);
				}
            }
        }

        SortChestContents();

        chestScrollPos = Vector2.zero;

        // Row count is capped at 5, and a full 5 counts as 4 because the grid scrolls beyond that.
        // At least 55 px is added, even for 0 or 1 row. Thirteen slots give 3 rows and 165 px;
        // thirty slots give 5, which becomes 4, for 220 px.
        int numRows = Mathf.Min(Mathf.CeilToInt(chestDropItems.Count / 6f), 5);
        numRows = numRows >= 5 ? numRows - 1 : numRows;

        Logger.LogWarning("extraRows: " + numRows);

        float extraHeight = (numRows <= 1 ? 55f : 55f * numRows);
        // Since extraHeight is always positive, this equals ogDlgHeight + extraHeight.
        float newHeight = Mathf.Max(ogDlgHeight, ogDlgHeight + extraHeight);

        // The window moves up by a quarter of its new height. With ogDlgHeight 235 and 3 rows, the
        // height is 400 and y decreases by 100.
        rectWindow = new Rect(rectWindow.x, rectWindow.y - (newHeight * 0.25f), rectWindow.width, newHeight);
        StartBump(rectWindow);
    }

    // Display order for the chest visuals grid: equipment slots first, then other drops.
    static int ChestSortRank(InventoryManagerScript.sItemType type)
    {
        // Hand, head, face, back, upper body, lower body, foot and vehicle map to ranks 0 to 7.
        // Every other type, including general items and chests, shares rank 8.
        switch (type)
        {
            case InventoryManagerScript.sItemType.eItemType_Hand: return 0;
            case InventoryManagerScript.sItemType.eItemType_Head: return 1;
            case InventoryManagerScript.sItemType.eItemType_Face: return 2;
            case InventoryManagerScript.sItemType.eItemType_Back: return 3;
            case InventoryManagerScript.sItemType.eItemType_UpperBody: return 4;
            case InventoryManagerScript.sItemType.eItemType_LowerBody: return 5;
            case InventoryManagerScript.sItemType.eItemType_Foot: return 6;
            case InventoryManagerScript.sItemType.eItemType_Vehicle: return 7;
            default: return 8;
        }
    }

    /// <summary>
    /// Bucket sort in nine passes. Within a rank, slots keep their original order, and each variant
    /// list moves with its representative item so the two lists stay aligned.
    /// </summary>
    void SortChestContents()
    {
        List<Models.PlayerInventoryItem> sortedItems = new List<Models.PlayerInventoryItem>();
        List<List<Models.PlayerInventoryItem>> sortedVariants = new List<List<Models.PlayerInventoryItem>>();
        for (int rank = 0; rank < 9; ++rank)
        {
            for (int i = 0; i < chestDropItems.Count; ++i)
            {
                if (ChestSortRank(chestDropItems[i].ItemType) == rank)
                {
                    sortedItems.Add(chestDropItems[i]);
                    sortedVariants.Add(chestDropVariants[i]);
                }
            }
        }

        // Replaces both lists with new instances rather than reordering them in place.
        chestDropItems = sortedItems;
        chestDropVariants = sortedVariants;
    }

    /// <summary>
    /// Runs inside DrawPopup's group, so coordinates are relative to the dialog. Draws the caption,
    /// then a scrollable grid of slot buttons, and for a non-empty grid updates rectWindow through
    /// ApplyBottomBump.
    /// </summary>
    public void RenderChestContents()
    {
        float slotSize = chestSlotSize;
        float xOff = 17f;
        float yOff = chestContentLabelRect.y + slotSize / 2f;

        string _strContainings = "Open to receive one of these items:";
        // For level-stamped crates, the clicked item's iTimeLimit is shown as both levels in the
        // caption.
        if (ItemHelper.IsLevelStampedCrate(mClickItem))
        {
            _strContainings = "Won at Lv " + mClickItem.iTimeLimit + " - opens for Lv " + mClickItem.iTimeLimit + " contents:";
        }

        // The cyan tint applies only to the caption; white is restored before the slots are drawn.
        GUI.color = Color.cyan;
        GUI.Label(chestContentLabelRect, _strContainings, chestContentLabelStyle);
        GUI.color = Color.white;

        var IndRows = Mathf.CeilToInt(chestDropItems.Count / (float)chestSlotsPerRow);
        // A scrollbar appears only past 5 rows. Thirty-two slots give 6 rows, so the pane is 5*45
        // = 225 px tall while the content is 270 px.
        bool hasScrollbar = IndRows > chestMaxVisibleRows;
        float fCuX = chestSlotsPerRow * slotSize;
        float scrollBarWidth = chestScrollBarWidth;

        // If the active skin gives the vertical scrollbar a fixed width, that width plus its left
        // margin replaces the 16 px default.
        if (GUI.skin != null && GUI.skin.verticalScrollbar != null && GUI.skin.verticalScrollbar.fixedWidth > 0f)
        {
            scrollBarWidth = GUI.skin.verticalScrollbar.fixedWidth + GUI.skin.verticalScrollbar.margin.left;
        }

        Rect scrollPaneRect = new Rect(xOff - (hasScrollbar ? chestScrollShift : 0), yOff,
            fCuX + (hasScrollbar ? scrollBarWidth + 2f : 0f),
            Mathf.Min(IndRows, chestMaxVisibleRows) * slotSize);
        Rect scrollView = new Rect(0, 0, fCuX, IndRows * slotSize);

        chestScrollPos = PriteLioScrollWheel.Begin(scrollPaneRect, chestScrollPos, scrollView, false, false);

        {
            int index;
            Rect itemRect;
            GUIStyle itemSlotStyle;
            GUIContent itemContent;

            // Slot i sits at column i % 6 and row i / 6, so slot 8 is drawn at (90, 45) in
            // scroll-view coordinates.
            for (int i = 0; i < chestDropItems.Count; ++i)
            {
                Models.PlayerInventoryItem dropItem = chestDropItems[i];
                bool cycleVariants = i < chestDropVariants.Count && chestDropVariants[i].Count > 1;
                float fadeAlpha = 1f;
                if (cycleVariants)
                {
                    List<Models.PlayerInventoryItem> variants = chestDropVariants[i];
                    // Chooses the variant for the current 0.55 s step. At Time.time 2.0 with 3
                    // variants, (int)(2.0/0.55) = 3, and 3 % 3 gives variant 0.
                    int variantIndex = (int)(Time.time / chestVariantCycleTime) % variants.Count;
                    dropItem = variants[variantIndex];

                    // halfCycle is the distance to the nearest step boundary, so alpha dips at
                    // every swap. At position 0.09, halfCycle/0.18 = 0.5 and alpha is 0.575; from
                    // 0.18 to 0.37 s the alpha is 1.
                    float cyclePosition = Mathf.Repeat(Time.time, chestVariantCycleTime);
                    float halfCycle = Mathf.Min(cyclePosition, chestVariantCycleTime - cyclePosition);
                    fadeAlpha = Mathf.Lerp(chestVariantMinAlpha, 1f,
                        Mathf.Clamp01(halfCycle / chestVariantFadeTime));
                }

                // Slot frames come from a cached style keyed by rarity, such as FFSLOT_ plus the
                // iRarity value.
                itemSlotStyle = Cached.GUIStyles[string.Format("FFSLOT_{0}", dropItem.iRarity)];
                index = i;
                itemRect = new Rect((index % chestSlotsPerRow) * slotSize, (index / chestSlotsPerRow) * slotSize, slotSize, slotSize);

                // Cycling slots pass no content, so the button draws only the frame and the faded
                // icon is drawn separately below.
                itemContent = cycleVariants ? GUIContent.none : new GUIContent(dropItem.icon);

                Cached.InventoryManagerScript.DragButton
                (
                    position: itemRect,
                    content: itemContent,
                    style: itemSlotStyle,
                    mPlayerInvItem: dropItem,
                    mIsDropTarget: false,
                    mIsDraggable: false,
                    mDropTargetType: dropItem.ItemType,
                    isOtherItem: true,
                    isOverlapping: false
                );

                // The icon is drawn inside the style's padding, with the current GUI.color alpha
                // scaled by fadeAlpha. GUI.color is then restored so later slots are unaffected.
                if (cycleVariants && dropItem.icon != null)
                {
                    RectOffset slotPadding = itemSlotStyle.padding;
                    Rect inner = new Rect(itemRect.x + slotPadding.left, itemRect.y + slotPadding.top,
                        itemRect.width - slotPadding.left - slotPadding.right,
                        itemRect.height - slotPadding.top - slotPadding.bottom);
                    Color restore = GUI.color;
                    GUI.color = new Color(restore.r, restore.g, restore.b, restore.a * fadeAlpha);
                    GUI.DrawTexture(inner, dropItem.icon);
                    GUI.color = restore;
                }
            }
        }

        // Closes the scroll view begun by PriteLioScrollWheel.Begin above; the two calls have to
        // stay paired within the same pass.
        GUI.EndScrollView();
        if (chestDropItems.Count > 0) rectWindow = ApplyBottomBump(rectWindow);
    }

    /// <summary>
    /// Sends the use event for the clicked item's inventory slot, with iUseOpt passed as the
    /// option.
    /// </summary>
    void SendUse(int iUseOpt)
    {
        Logger.Log("SendUse slot " + mClickItem.SlotID);
        CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 2), mClickItem.SlotID, iUseOpt);
    }

    /// <summary>
    /// Called every GUI pass from inside DrawPopup's group. Every action button hides the popup
    /// after it sends its event.
    /// </summary>
    void UpdateBut()
    {
        if (GUI.Button(rectClose, "", close))
        {
            isClose = true;
            PopupControll.HidePopup(this);
        }

        // The buttons are anchored two button heights above the window's bottom edge so they
        // follow chest growth. With a height of 400 and a 28 px button, y is 344.
        float fWindowHeight = rectWindow.height;
        var fButtonHeight = rectEquipBut.height;

        rectEquipBut = new Rect(rectEquipBut.x, fWindowHeight - fButtonHeight * 2, rectEquipBut.width, rectEquipBut.height);
        rectTrashBut = new Rect(rectTrashBut.x, fWindowHeight - fButtonHeight * 2, rectTrashBut.width, rectTrashBut.height);
        rectBankBut = new Rect(rectBankBut.x, fWindowHeight - fButtonHeight * 2, rectBankBut.width, rectBankBut.height);

        // General items are handled entirely in this branch and always return, so they never reach
        // the trash, vault or buy buttons further down.
        if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
        {
            if (popupType == 2)
            {
                if (GUI.Button(rectEquipBut, TextManager.GetStr("USE ITEM")))
                {
                    SendUse(0);
                    PopupControll.HidePopup(this);
                    return;
                }

            }
            else if (popupType == 7)
            {
                if (mClickItem.iSlotType == (int)InventoryStatus.Stash)
                {
                    if (GUI.Button(rectEquipBut, TextManager.GetStr("UNREGIST")))
                    {
                        CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 3), mClickItem.BankSlotID);
                        PopupControll.HidePopup(this);
                        return;
                    }
                }
                else if (mClickItem.iSlotType == (int)InventoryStatus.Market)
                {
                    if (GUI.Button(rectEquipBut, TextManager.GetStr("BUY ITEM")))
                    {
                        CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 4), mClickItem.BankSlotID, mClickItem.iTaros);
                        PopupControll.HidePopup(this);
                        return;
                    }
                }
            }
            else if (popupType == 9)
            {
                if (mClickItem.iSlotType == (int)InventoryStatus.Inven)
                {
                    // With code 1 the button is drawn with GUI.enabled off. GUI.enabled is
                    // restored and the method returns whether or not the button was pressed.
                    if (iEnchantCode == 1)
                    {
                        bool wasEnabled = GUI.enabled;
                        GUI.enabled = false;

                        if (GUI.Button(rectEquipBut, TextManager.GetStr("USE ITEM")))
                        {
                            script.AttachEnchantItem(mClickItem, 22);
                            PopupControll.HidePopup(this);
                        }

                        GUI.enabled = wasEnabled;
                        return;
                    }
                    else if (iEnchantCode == 2)
                    {
                        if (GUI.Button(rectEquipBut, TextManager.GetStr("USE ITEM")))
                        {
                            script.AttachEnchantItem(mClickItem, 22);
                            PopupControll.HidePopup(this);
                            return;
                        }
                    }
                    else if (iEnchantCode == 3)
                    {
                        if (GUI.Button(rectEquipBut, TextManager.GetStr("USE ITEM")))
                        {
                            script.AttachEnchantItem(mClickItem, 23);
                            PopupControll.HidePopup(this);
                            return;
                        }
                    }
                }
                else if (mClickItem.iSlotType == 22 || mClickItem.iSlotType == 23)
                {
                    if (GUI.Button(rectEquipBut, TextManager.GetStr("MOVE TO MY STUFF")))
                    {
                        script.DetachEnchantItem(mClickItem, mClickItem.iSlotType);
                        PopupControll.HidePopup(this);
                        return;
                    }
                }
            }

            else if (popupType == 8)
            {
                if (mClickItem.iSlotType == (int)InventoryStatus.Unknown2 || mClickItem.iSlotType == (int)InventoryStatus.Unknown1)
                {
                    // This button uses a fixed rect rather than the height-anchored rectEquipBut.
                    if (GUI.Button(new Rect(110, 180, 220, 28), TextManager.GetStr("MOVE TO MY STUFF")))
                    {
                        script.DetachCombiItem(mClickItem, mClickItem.iSlotType);
                        PopupControll.HidePopup(this);
                    }
                }

            }

            return;
        }

        // Chests in popupType 7 get the same unregister and buy buttons as general items, and then
        // return.
        if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest && popupType == 7)
        {
            if (mClickItem.iSlotType == (int)InventoryStatus.Stash)
            {
                if (GUI.Button(rectEquipBut, TextManager.GetStr("UNREGIST")))
                {
                    CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 3), mClickItem.BankSlotID);
                    PopupControll.HidePopup(this);
                    return;
                }
            }
            else if (mClickItem.iSlotType == (int)InventoryStatus.Market)
            {
                if (GUI.Button(rectEquipBut, TextManager.GetStr("BUY ITEM")))
                {
                    CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 4), mClickItem.BankSlotID, mClickItem.iTaros);
                    PopupControll.HidePopup(this);
                    return;
                }
            }

            return;
        }

        // Items flagged isOtherItem, such as the chest drops built above, never get a trash
        // button.
        if (popupType != 2 && !mClickItem.isOtherItem && GUI.Button(rectTrashBut, "", Trash))
        {
            CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 26), "DeleteItem", mClickItem);
            PopupControll.HidePopup(this);
            global::SoundUtil.ButtonSound();
        }

        // uiMode 4 shows only the close and trash buttons.
        if (uiMode == 4)    // is in timelimit
        {
            return;
        }

        if (uiMode == 1)
        {
            if (mInout == eInout.eIn)
            {      //인벤에서 나가는 팝업이면...
                if (GUI.Button(rectBankBut, TextManager.GetStr("MOVE TO VAULT")))
                {
                    SendBank();
                    PopupControll.HidePopup(this);
                    global::SoundUtil.ButtonSound();
                }

                if (GUI.Button(rectTrashBut, "", Trash))
                {
                    CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 26), "DeleteItem", mClickItem);
                    PopupControll.HidePopup(this);
                    global::SoundUtil.ButtonSound();
                }
            }
            else
            {
                // The local copy is widened 70 px to the left to fit the longer label, while
                // rectBankBut stays unchanged.
                Rect bankBut = rectBankBut;
                bankBut.x -= 70;
                bankBut.width += 70;

                if (GUI.Button(bankBut, TextManager.GetStr("MOVE TO MY EQUIPMENT")))
                {
                    SendBank();
                    PopupControll.HidePopup(this);
                    global::SoundUtil.ButtonSound();
                }
            }

        }
        else if (popupType == 2 && mInout == eInout.eIn)
        {
            if (!mClickItem.isOtherItem)
            {
                if (GUI.Button(new Rect(rectEquipBut.x - (rectEquipBut.width * 0.52f), rectEquipBut.y, rectEquipBut.width * 0.5f, rectEquipBut.height), TextManager.GetStr("CLOSE")))
                {
                    PopupControll.HidePopup(this);
                }

                // Open and trash are offered only when the first inventory tab is active and the
                // game frame mode is 6.
                if (Cached.Panel_PCStuffScript.ActiveInventoryTab == 0 && GameFrame.Instance().iCurMode == 6)
                {
                    if (GUI.Button(rectEquipBut, TextManager.GetStr("OPEN")))
                    {

                        if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                        {
                            global::SoundUtil.Playsound("Container_Open01");
                        }

                        SendUse(0);
                        PopupControll.HidePopup(this);
                    }

                    if (GUI.Button(rectTrashBut, "", Trash))
                    {
                        CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 26), "DeleteItem", mClickItem);
                        PopupControll.HidePopup(this);
                        global::SoundUtil.ButtonSound();
                    }
                }
            }
        }
        else if (mInout == eInout.eOut)
        {     //밖에서 들어오는 팝업이면...
            // Chests play the container sound before the buy event is sent.
            if (!mClickItem.isOtherItem && GUI.Button(rectEquipBut, TextManager.GetStr("BUY")))
            {
                if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                {
                    global::SoundUtil.Playsound("Container_Open01");
                }
                SendBuy();
                PopupControll.HidePopup(this);
            }
        }
    }

    /// <summary>
    /// Store-pack items are bought by id, type and iTimeLimit. Other items send SlotID+1 together
    /// with id, type and iOpt.
    /// </summary>
    void SendBuy()
    {
        if (mClickItem == null)
        {
            return;
        }

        if (mClickItem.iSlotType == (int)InventoryStatus.StorePack)
        {     //캐시 아이템이면..
            if ((int)mClickItem.ItemType < (int)InventoryManagerScript.sItemType.eItemType_Number)
            {
                CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 1), mClickItem.iID, (int)mClickItem.ItemType, 0, mClickItem.iTimeLimit);
            }
            else
            {
                CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 1), mClickItem.iID, (int)mClickItem.ItemType, 0, mClickItem.iTimeLimit);
            }
        }
        else
        {
            if ((int)mClickItem.ItemType < (int)InventoryManagerScript.sItemType.eItemType_Number)
            {
                CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 3), mClickItem.SlotID + 1, mClickItem.iID, (int)mClickItem.ItemType, mClickItem.iOpt);
            }
            else
            {
                CnEvent.SendEvent(new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 3), mClickItem.SlotID + 1, mClickItem.iID, (int)mClickItem.ItemType, mClickItem.iOpt);
            }
        }
    }

    /// <summary>
    /// Moves the item between slot type 3 and Inven. The first event asks for a free slot in the
    /// target and reads its answer back from e[0]; a negative value shows a full message and stops.
    /// The second event performs the move with source type, source slot, target type and target
    /// slot.
    /// </summary>
    void SendBank()
    {
        if (mClickItem == null)
        {
            return;
        }

        if (mClickItem.iSlotType == 3)
        {
            CnEvent e = new CnEvent((int)eCN_EVENT.CN_INFO_EVENT, 16, 6);
            CnEvent.SendEvent(e, (int)InventoryStatus.Inven, 0);
            int slot = (int)e[0];

            if (slot < 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", "Inventory is full");
                return;
            }

            e = new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 1);

            Logger.Log("click slot " + mClickItem.SlotID + " inven slot " + slot);
            CnEvent.SendEvent(e, 3, mClickItem.SlotID, (int)InventoryStatus.Inven, slot, mClickItem);
        }
        else
        {
            CnEvent e = new CnEvent((int)eCN_EVENT.CN_INFO_EVENT, 16, 6);
            CnEvent.SendEvent(e, 3, 0);
            int slot = (int)e[0];

            if (slot < 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", "Bank is full!");
                return;
            }

            e = new CnEvent((int)eCN_EVENT.CN_USERINTERFACE_EVENT, 3, 1);
            Logger.Log("click slot " + mClickItem.SlotID + " bank slot " + slot);
            CnEvent.SendEvent(e, (int)InventoryStatus.Inven, mClickItem.SlotID, 3, slot, mClickItem);
        }
    }

    /// <summary>
    /// Set by ShowPopup from arrO[2]; provides the GUI skin and the enchant and combi attach and
    /// detach calls.
    /// </summary>
    InventoryManagerScript script;

    /// <summary>
    /// Applies the UI scale, swaps in the popup skin and restores the previous skin at the end.
    /// Everything inside BeginGroup is positioned relative to rectWindow.
    /// </summary>
    public override void DrawPopup()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        GUI.depth = 5;
        GUISkin prevskin = GUI.skin;
        GUI.skin = skin;

        GUI.BeginGroup(rectWindow, window);

        // The background is drawn first so the header, grid and buttons appear on top of it. It is
        // sized to the current rectWindow, so it stretches as the chest rows grow.
        ItemDlgBg.Draw(new Rect(0, 0, rectWindow.width, rectWindow.height), Color.white);

        GUI.Label(rectIcon, info.Icon);
        MonsterCardManager.DrawMobOverlay(rectIcon, info.iType, info.iID);
        GUI.Label(rectName, info.Name);

        // The level line shows the item level for general items in popupType 2, and the Taros
        // price for general items or chests in popupType 7.
        if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
        {
            if (popupType == 2)
            {
                GUI.Label(rectLevel, TextManager.GetStr("Level") + " " + info.iLevel);
            }
            else if (popupType == 7)
            {
                GUI.Label(rectLevel, TextManager.GetStr("Taros") + " " + mClickItem.iTaros);
            }
        }
        else if (popupType == 7 && mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
        {
            GUI.Label(rectLevel, TextManager.GetStr("Taros") + " " + mClickItem.iTaros);
        }
        GUI.Label(rectComment, info.Description, leftLabel);

        GUI.color = Color.white;

        // A chest's bump is applied only from RenderChestContents when the grid has slots; every
        // other item type applies it here each pass.
        if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
        {
            RenderChestContents();
        }
        else
        {
            rectWindow = ApplyBottomBump(rectWindow);
        }

        // Buttons are drawn last and inside the group, so their rects are relative to the dialog
        // and sit on top of the content.
        UpdateBut();

        GUI.EndGroup();
        GUI.skin = prevskin;
    }
}
