/*
 * Shows one item's details popup: its stats, icon, price, and the action buttons that fit the
 * context the popup was opened from. Clicks become CnEvent requests for equip, bank, buy, sell,
 * trade, mail and slot moves. ShowPopup must run first: it reads the item, avatar status and
 * inventory script from its argument array, picks stat comparison colors, builds the display info,
 * places the window and may open second popups for the worn item of the same slot. DrawPopup then
 * runs on every GUI pass and calls UpdateBut, whose buttons act and close the popup. TryOn builds
 * a preview avatar that DrawTryonOverlay shows beside the window while bTryon is set.
 */
using System;
using UnityEngine;

public class EquipPopup : BagicPopup
{
    /// <summary>
    /// Outer window rect in screen coordinates. The default is replaced in ShowPopup, shifted left
    /// while the try-on panel is open, and reassigned by ApplyBottomBump at the end of each
    /// DrawPopup.
    /// </summary>
    public Rect rectWindow = new Rect(0, 0, 310, 449);
    /// <summary>
    /// Inner panel drawn with the window style. It starts 14 px below the window top so the tag
    /// drawn by DrawTag can sit above it. Every rect set in ShowPopup, except the tag and try-on
    /// rects, is relative to this panel.
    /// </summary>
    public Rect rectPop = new Rect(0, 14, 310, 435);
    /// <summary>
    /// Background area for the stat icon strip. The stat icons and labels are laid out inside its
    /// vertical range, at y 176 and 219.
    /// </summary>
    public Rect rectEquipInfo = new Rect(2, 157, 305, 84);
    public GUISkin skin;
    public Rect rectIcon;
    public Rect rectName;
    public Rect rectLevel;
    public Rect rectComment;
    public Rect rectClose;

    /// <summary>
    /// These stat-name and stat-value rects are assigned in ShowPopup but DrawPopup does not draw
    /// them; the stat strip uses the icon and label rects below instead.
    /// </summary>
    public Rect rectStatus;		// 정보
    public Rect rectAccuracy;	// 명중력
    public Rect rectPower;		// 공격력
    public Rect rectDefense;	// 방어력
    public Rect rectDodge;		// 회피력
    public Rect rectAccuracyVal;	// 명중력
    public Rect rectPowerVal;		// 공격력
    public Rect rectDefenseVal;	// 방어력
    public Rect rectDodgeVal;		// 회피력
    public Rect rectInfo;			// 정보
    public Rect rectType;
    public Rect rectRate;
    public Rect rectRarity;
    public Rect rectTrade;

    public Rect rectTypeVal;
    public Rect rectRateVal;
    public Rect rectRarityVal;
    public Rect rectTradeVal;

    public Rect rectTrashBut;
    public Rect rectEquipBut;
    public Rect rectWpn1But;
    public Rect rectWpn2But;

    //	try on start
    public Rect rectTryonBut;
    public Rect rectBuyBut;
    public Rect rectBankBut;

    //	스탯 라벨
    public Rect rectOneLabel;
    public Rect rectGroupLabel;
    public Rect rectDefenseLabel;
    public Rect rectHealthLabel;

    //	말풍선 아이콘
    public Rect rectIconPoint;
    public Rect rectIconGroup;
    public Rect rectIconDef;
    public Rect rectIconHealth;

	/// <summary>
	/// Static, so every EquipPopup instance shares one copy of the stat textures and their styles.
	/// EnsureEquipInfoTextures fills them lazily; each stays null until its load succeeds.
	/// </summary>
	internal static Texture2D equipInfoBg;
	internal static Texture2D equipIconPoint;
	internal static Texture2D equipIconGroup;
	internal static Texture2D equipIconDef;
	internal static Texture2D equipIconHealth;
	internal static GUIStyle equipInfoBgStyle;
	internal static GUIStyle equipIconPointStyle;
	internal static GUIStyle equipIconGroupStyle;
	internal static GUIStyle equipIconDefStyle;
	internal static GUIStyle equipIconHealthStyle;

    /// <summary>
    /// Area for the rental-period text of vehicles. When an expiry date is shown, DrawPopup draws
    /// two lines at 10 px above and 10 px below this rect's y.
    /// </summary>
    public Rect rectTimeLabel;

    /// <summary>
    /// Tint for each stat number, set by ValueColor: green when the item is better than the
    /// comparison value, red when worse, white when equal.
    /// </summary>
    private Color colorAcc;
    private Color colorPow;
    private Color colorDef;
    private Color colorDod;
    private Color colorHealth;
    public Color colorGreen = new Color(0f, 1f, 0f);
    public Color colorRed = new Color(0.9f, 0.2f, 0f);
    public Color colorW = new Color(1f, 1f, 1f);

	/// <summary>
	/// Price row. ShowPopup resets it to x 3, and the price, Taros icon, "price:" label and
	/// weekly-limit label are all placed relative to it.
	/// </summary>
	public Rect rectMoney = new Rect(1, 348, 303, 20);
    public Rect rectTag = new Rect(0, 2, 122, 32);
    public Rect rectTagStr = new Rect(10, -2, 100, 20);

    public GUIStyle window;
	public GUIStyle equipinfo;

	//	try on start
    public GUIStyle textureTag;
    public Rect rectTryon;
    public Rect rectTryonRender;
    public Rect rectLeftTurn;
    public Rect rectRightTurn;
    public Rect rectTryonClose;
    public Vector2 vecTryonPos;

    /// <summary>
    /// Display data for mClickItem, built in ShowPopup from type, id and option. DrawPopup reads
    /// name, icon, stats, prices and info rows from it, so DrawPopup must not run before ShowPopup.
    /// </summary>
    public cnItemDisplayInfo info;

    private GUIStyle close;
    private GUIStyle Trash;

    private GUIStyle centerLabel;
    private GUIStyle rightLabel;
    private GUIStyle leftLabel;
    private GUIStyle rightTurn;
    private GUIStyle leftTurn;
    private GUIStyle tryonback;
    private GUIStyle moneyLabel;
    private GUIStyle redBox;

    public Rect rectRent;

    public Vector2 vecInvenPos = new Vector2(610, 60);
    public Vector2 vecClothPos = new Vector2(200, 60);

    /// <summary>
    /// Avatar status and inventory script taken from ShowPopup's argument array. They are passed
    /// on, in the same order, to any second popups this popup opens.
    /// </summary>
    cnOwnAvatarStatus ownStatue;
    InventoryManagerScript script;

    /// <summary>
    /// Try-on render camera, taken from script.cmTryOn in TryOn.
    /// </summary>
    Camera cmOwnAvatar;
    /// <summary>
    /// True while the try-on panel is open. It gates DrawTryonOverlay and stops the TRY ON buttons
    /// from rebuilding the preview a second time.
    /// </summary>
    bool bTryon = false;
    /// <summary>
    /// Turn rate of the preview avatar in degrees per second while a turn button is held; ShowPopup
    /// resets it to 100.
    /// </summary>
    private float fSpeed = 100f;

	/// <summary>
	/// Picks a green, red or white tint for each stat by comparing the clicked item against a
	/// reference. In a first popup the reference is the worn item whose SlotID equals the clicked
	/// item's type. In a second popup the reference is script.mClickItem. With no reference, each
	/// stat is compared against zero. ShowPopup calls it after script and mClickItem are set, and
	/// DrawPopup reads the result.
	/// </summary>
	void ValueColor()
	{
		// All tints start white, so any stat the checks below leave untouched, including equal
		// values, stays white.
		colorDod = colorDef = colorPow = colorAcc = colorHealth = colorW;
        // In a first popup, item types above 3 get no comparison and keep all tints white.
        if (!bSecondPopup && (int)mClickItem.ItemType > 3)
            return;

        // The search matches on slot type and SlotID only. In a second popup the reference is
        // script.mClickItem, the item held by the inventory script.
        Models.PlayerInventoryItem PIItem = (bSecondPopup == false) ?
            script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
            {
                return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                        (PII.SlotID == (int)mClickItem.ItemType));			//	착용이고 속성이 같으면
            }) : script.mClickItem;				// first popup

        // With a reference item, each stat is compared pairwise. For example, a clicked iPointRat
        // of 12 against a worn 10 gives green accuracy, 8 gives red, and 10 leaves it white.
        // iGroupRat drives colorPow, iDefenseRat colorDef, iHealthRat colorHealth and iDodge
        // colorDod.
        if (PIItem != null)
        {
            cnItemDisplayInfo info = new cnItemDisplayInfo();
            info.SetData((int)mClickItem.ItemType, (int)mClickItem.iID, (int)mClickItem.iOpt);

            cnItemDisplayInfo info2 = new cnItemDisplayInfo();
            info2.SetData((int)PIItem.ItemType, (int)PIItem.iID, (int)PIItem.iOpt);
            if (info.iPointRat > info2.iPointRat)
            {
                colorAcc = colorGreen;
            }
            else if (info.iPointRat < info2.iPointRat)
            {
                colorAcc = colorRed;
            }

            if (info.iGroupRat > info2.iGroupRat)
            {
                colorPow = colorGreen;
            }
            else if (info.iGroupRat < info2.iGroupRat)
            {
                colorPow = colorRed;
            }

            if (info.iDefenseRat > info2.iDefenseRat)
            {
                colorDef = colorGreen;
            }
            else if (info.iDefenseRat < info2.iDefenseRat)
            {
                colorDef = colorRed;
            }

            if (info.iHealthRat > info2.iHealthRat)
            {
                colorHealth = colorGreen;
            }
            else if (info.iHealthRat < info2.iHealthRat)
            {
                colorHealth = colorRed;
            }

            if (info.iDodge > info2.iDodge)
            {
                colorDod = colorGreen;
            }
            else if (info.iDodge < info2.iDodge)
            {
                colorDod = colorRed;
            }
        }
        else
        {
            // With no reference item, the item is judged against zero. A stat of 5 turns green, -3
            // turns red, and 0 stays white.
            cnItemDisplayInfo info = new cnItemDisplayInfo();
            info.SetData((int)mClickItem.ItemType, (int)mClickItem.iID, (int)mClickItem.iOpt);

            if (info.iPointRat > 0)
            {
                colorAcc = colorGreen;
            }
            else if (info.iPointRat < 0)
            {
                colorAcc = colorRed;
            }

            if (info.iGroupRat > 0)
            {
                colorPow = colorGreen;
            }
            else if (info.iGroupRat < 0)
            {
                colorPow = colorRed;
            }

            if (info.iDefenseRat > 0)
            {
                colorDef = colorGreen;
            }
            else if (info.iDefenseRat < 0)
            {
                colorDef = colorRed;
            }

            if (info.iHealthRat > 0)
            {
                colorHealth = colorGreen;
            }
            else if (info.iHealthRat < 0)
            {
                colorHealth = colorRed;
            }

            if (info.iDodge > 0)
            {
                colorDod = colorGreen;
            }
            else if (info.iDodge < 0)
            {
                colorDod = colorRed;
            }
        }
	}

    /// <summary>
    /// Opens the popup. arrO must hold the item at index 0, the cnOwnAvatarStatus at 1 and the
    /// InventoryManagerScript at 2; the casts throw if the types differ. The order below matters:
    /// script and mClickItem must be set before ValueColor and the info build. The window is placed
    /// next, then, for first popups only, second popups may open for the equipped item of the same
    /// slot.
    /// </summary>
    public void ShowPopup(int iUiMode, int iPopupType, eInout inout, Rect Pos, int iDepth, params object[] arrO)
    {
		SoundUtil.Playsound( "Open_Screen" );
		
        // The casts need the exact argument order that the SecondPopup calls below also use: item,
        // status, script.
        script = (InventoryManagerScript)arrO[2];
        ownStatue = (cnOwnAvatarStatus)arrO[1];

        // Every style below comes from the inventory script's skin. DrawPopup also swaps this skin
        // in for the duration of its drawing.
        skin = script.FFGuiSkin;
        mInout = inout;
        window = skin.GetStyle("equipdlg");
		equipinfo = skin.GetStyle("equipinfo");
		redBox = script.redItemBox;

        mClickItem = (Models.PlayerInventoryItem)arrO[0];

        close = skin.GetStyle("closebut");
        Trash = skin.GetStyle("trashbut");

        rightLabel = skin.GetStyle("rightLabel");
        centerLabel = skin.GetStyle("centerLabel");
        leftLabel = skin.GetStyle("leftLabel");
        textureTag = skin.GetStyle("popuptag");
        leftTurn = skin.GetStyle("leftturn");
        rightTurn = skin.GetStyle("rightturn");
        tryonback = skin.GetStyle("tryonback");
		moneyLabel = skin.GetStyle("moneybar");

        uiMode = iUiMode;
        popupType = iPopupType;
        depth = iDepth;

		// Needs script and mClickItem set above, because it searches script.PlayerInventoryList
		// for the worn counterpart.
		ValueColor();

        info = new cnItemDisplayInfo();
        info.SetData((int)mClickItem.ItemType, (int)mClickItem.iID, (int)mClickItem.iOpt);

        // An x of -1 means no position was given. The window is then centered on the inventory
        // layout: when the screen is wider than InventoryManagerScript.iWidth by 200 px, iLeft is
        // 100. An inventory-side popup (eIn) then lands at x 610 + 100 = 710, and an outside one
        // at 200 + 100 = 300.
        if (Pos.x == -1)
        {
            int iLeft = 0, iTop = 0;
            if (Screen.width > InventoryManagerScript.iWidth)
                iLeft = (Screen.width - InventoryManagerScript.iWidth) / 2;
            if (Screen.height > InventoryManagerScript.iHeight)
                iTop = (Screen.height - InventoryManagerScript.iHeight) / 2;
            if (mInout == eInout.eIn)
            {
                rectWindow = new Rect(vecInvenPos.x + iLeft, vecInvenPos.y + iTop, 310, 449);
            }
            else
            {
                rectWindow = new Rect(vecClothPos.x + iLeft, vecClothPos.y + iTop, 310, 449);
            }
        }
        else
        {
            // A given position keeps the fixed 310 by 449 size; CenterIfAsked may then replace the
            // rect.
            rectWindow = new Rect(Pos.x, Pos.y, 310, 449);
			rectWindow = CenterIfAsked(rectWindow, Pos);
        }

        // Layout of the panel contents, relative to rectPop. These values are reset on every
        // ShowPopup, so Inspector edits to the public rects do not survive opening.
        rectIcon = new Rect(16, 16, 64, 64);
        rectName = new Rect(82, 16, 170, 40);
        rectLevel = new Rect(82, 50, 170, 20);
        rectComment = new Rect(12, 95, 280, 40);
        rectClose = new Rect(277, 0, 32, 32);
        rectStatus = new Rect(5, 140, 200, 20);
        rectAccuracy = new Rect(8, 160, 130, 20);
        rectPower = new Rect(8, 180, 130, 20);
        rectDefense = new Rect(8, 200, 130, 20);
        rectDodge = new Rect(8, 220, 130, 20);
        rectAccuracyVal = new Rect(150, 160, 130, 20);
        rectPowerVal = new Rect(150, 180, 130, 20);
        rectDefenseVal = new Rect(150, 200, 130, 20);
        rectDodgeVal = new Rect(150, 220, 130, 20);

        // Four 68 px label columns and 52 px icon columns spaced 68 px apart; DrawPopup replaces
        // them with the centered layout from LayoutStatColumns.
        rectOneLabel = new Rect(16, 219, 68, 20);
        rectGroupLabel = new Rect(84, 219, 68, 20);
        rectDefenseLabel = new Rect(152, 219, 68, 20);
        rectHealthLabel = new Rect(220, 219, 68, 20);

        rectIconPoint = new Rect(24, 176, 52, 52);
        rectIconGroup = new Rect(92, 176, 52, 52);
        rectIconDef = new Rect(160, 176, 52, 52);
        rectIconHealth = new Rect(228, 176, 52, 52);

        rectTimeLabel = new Rect(5, 150, 300, 100);

        rectRent = new Rect(10, 138, 200, 20);
        rectInfo = new Rect(10, 238, 200, 20);
        rectType = new Rect(8, 256, 130, 20);
        rectRate = new Rect(8, 276, 130, 20);
        rectRarity = new Rect(8, 296, 130, 20);
        rectTrade = new Rect(8, 316, 130, 20);

        rectTypeVal = new Rect(150, 260, 130, 20);
        rectRateVal = new Rect(150, 280, 130, 20);
        rectRarityVal = new Rect(150, 300, 130, 20);
        rectTradeVal = new Rect(150, 320, 130, 20);

        // Several action buttons share the bottom area. UpdateBut draws only the ones that fit the
        // current popupType and mInout, so overlapping rects do not appear together.
        rectTrashBut = new Rect(10, 375, 32, 32);
        rectEquipBut = new Rect(160, 380, 130, 28);
        rectBankBut = new Rect(140, 380, 150, 28);
        rectWpn1But = new Rect(120, 360, 170, 28);
        rectWpn2But = new Rect(120, 390, 170, 28);

        // try on enter
        rectTryonBut = new Rect(94, 390, 100, 28);
        rectBuyBut = new Rect(210, 390, 85, 28);

        // Try-on panel geometry. vecTryonPos.y is the panel's offset below the window top; TryOn
        // computes the panel's screen x and y from the window position.
        vecTryonPos = new Vector2(0, 40);
        rectTryon = new Rect(0, 0, 215, 375);
        rectTryonRender = new Rect(0, 4, 210, 375);
        rectLeftTurn = new Rect(19, 270, 43, 78);
        rectRightTurn = new Rect(160, 270, 43, 78);

        rectTryonClose = new Rect(182, 0, 32, 32);

        rectMoney = new Rect(3, 348, 303, 20);

        // StartBump receives the final window rect. From here on, rectWindow is also updated by
        // ApplyBottomBump in DrawPopup.
        fSpeed = 100.0f;
        StartBump(rectWindow);

        // Second popups stop here, so a second popup never opens further popups.
        if (bSecondPopup)
            return;

        // An item for sale in a shop opens a second popup showing the worn item of the same slot,
        // placed by default (x -1) on the inventory side (eIn).
        if (popupType == (int)PopupControll.sPopupType.EPOPUP_SHOP && mInout == eInout.eOut)
        {
            int iItemType = (int)mClickItem.ItemType;
            // A chest item is compared against the RightAccessory slot, and CheckCondition(69) is
            // triggered the first time this happens here.
            if (iItemType == (int)InventoryManagerScript.sItemType.eItemType_Chest)
            {
                iItemType = (int)InventoryManagerScript.sItemType.eItemType_RightAccessory;
                cnFirstUseSysManager.CheckCondition(69);
            }
            Models.PlayerInventoryItem PIItem = script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
            {
                return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                        (PII.IsEquipped == true) &&
                        (PII.SlotID == iItemType));			//	착용이고 착용하고 속성이 같으면
            });
            if (PIItem != null)
            {
                Rect rectTemp = new Rect(-1, -1, 0, 0);
                PopupControll.SecondPopup((int)PopupControll.sPopupType.EPOPUP_EQUIP, 0, rectTemp, iDepth, eInout.eIn, PIItem, ownStatue, script);
            }

        }

        // Trade offers of wearable types (below 7) from the Trade_Eat slot open popups for the
        // matching worn items. Weapons get two, one per weapon slot.
        if (popupType == (int)PopupControll.sPopupType.EPOPUP_INVENTORY_TRADE_MG && mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Trade_Eat &&
            (int)mClickItem.ItemType < 7)
        {
            int i = 0;
            int iX = 0;
            int iY = 0;
            // A weapon can match both the primary slot and Weapon2, so up to two second popups can
            // open.
            if ((int)mClickItem.ItemType == (int)InventoryManagerScript.sItemType.eItemType_Weapon)	//	무기가 있다면
            {
                // Positions for the two weapon popups. They stay at x -1 (default placement)
                // unless both weapon slots are filled.
                Rect[] rectArr = new Rect[2] { new Rect(-1, -1, 0, 0), new Rect(-1, -1, 0, 0) };
                Models.PlayerInventoryItem PIItem = script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
                {
                    return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                            (PII.IsEquipped == true) &&
                            (PII.SlotID == (int)mClickItem.ItemType));			//	착용이고 착용하고 속성이 같으면
                });
                if (PIItem != null)
                    i++;

                PIItem = script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
                {
                    return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                            (PII.IsEquipped == true) &&
                            (PII.SlotID == (int)InventoryManagerScript.sItemType.eItemType_Weapon2));			//	착용이고 속성이 같으면
                });
                if (PIItem != null)
                    i++;

                // Both weapon slots are filled, so three 310 px windows are laid out 320 px apart.
                // Their total width is 320 × 2 + 310 = 950, which is why 950 is subtracted to
                // center the row inside the inventory width.
                if (i == 2)
                {
                    i = 1;

                    if (Screen.width > InventoryManagerScript.iWidth)
                        iX = (Screen.width - InventoryManagerScript.iWidth) / 2;
                    if (Screen.height > InventoryManagerScript.iHeight)
                        iY = (Screen.height - InventoryManagerScript.iHeight) / 2;

                    // This popup takes the left place; the two weapon popups take iX + 320 and iX
                    // + 640, since i goes 1 then 2 through the post-increments.
                    iX += (InventoryManagerScript.iWidth - 950) / 2;
                    rectWindow = new Rect(iX, vecInvenPos.y + iY, 310, 449);

                    rectArr[0] = new Rect(iX + 320 * i++, vecInvenPos.y + iY, 310, 449);
                    rectArr[1] = new Rect(iX + 320 * i++, vecInvenPos.y + iY, 310, 449);
                }

                // The counter is reused as an index into rectArr, so the first found weapon takes
                // rectArr[0] and the second takes rectArr[1].
                i = 0;

                PIItem = script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
                {
                    return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                            (PII.IsEquipped == true) &&
                            (PII.SlotID == (int)mClickItem.ItemType));			//	착용이고 착용하고 속성이 같으면
                });
                if (PIItem != null)
                {
                    PopupControll.SecondPopup((int)PopupControll.sPopupType.EPOPUP_EQUIP, 0, rectArr[i++], iDepth, eInout.eIn, PIItem, ownStatue, script);
                }

                PIItem = script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
                {
                    return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                            (PII.IsEquipped == true) &&
                            (PII.SlotID == (int)InventoryManagerScript.sItemType.eItemType_Weapon2));			//	착용이고 착용하고 속성이 같으면
                });
                if (PIItem != null)
                {
                    PopupControll.SecondPopup((int)PopupControll.sPopupType.EPOPUP_EQUIP, 0, rectArr[i++], iDepth, eInout.eIn, PIItem, ownStatue, script);
                }
            }
            else	//	무기가 없고 다른 아이템이 있을 때
            {
                // Any other wearable type opens at most one second popup, for the worn item in its
                // own slot.
                Models.PlayerInventoryItem PIItem = script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
                {
                    return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                            (PII.IsEquipped == true) &&
                            (PII.SlotID == (int)mClickItem.ItemType));			//	착용이고 착용하고 속성이 같으면
                });
                if (PIItem != null)
                {
                    Rect rectTemp = new Rect(-1, -1, 0, 0);
                    PopupControll.SecondPopup((int)PopupControll.sPopupType.EPOPUP_EQUIP, 0, rectTemp, iDepth, eInout.eIn, PIItem, ownStatue, script);
                }

            }
        }
        
        // An item opened from the normal inventory opens a second popup for the worn item of the
        // same slot, on the outside (eOut). Chests map to RightAccessory here as in the shop case.
        if ( popupType == (int)PopupControll.sPopupType.EPOPUP_INVENTORY && mInout == eInout.eIn )
		{
			int iItemType = (int)mClickItem.ItemType;
			if( iItemType == (int)InventoryManagerScript.sItemType.eItemType_Chest )
			{
				iItemType = (int)InventoryManagerScript.sItemType.eItemType_RightAccessory;
				cnFirstUseSysManager.CheckCondition(69);
			}
			
			Models.PlayerInventoryItem PIItem = script.PlayerInventoryList.Find( delegate(Models.PlayerInventoryItem PII )
            {
                return ( ( PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing ) &&
                        ( PII.IsEquipped == true ) &&
                        ( PII.SlotID == iItemType ) );			//	착용이고 착용하고 속성이 같으면
            } );
            if (PIItem != null)
            {
                Rect rectTemp = new Rect(-1, -1, 0, 0);
                PopupControll.SecondPopup( ( int )PopupControll.sPopupType.EPOPUP_EQUIP, 0, rectTemp, iDepth, eInout.eOut, PIItem, ownStatue, script );
            }
        }

        // In an add-on store, a listed item (slot type 18) with a worn counterpart of the same
        // type opens a second popup for that worn item.
        if (popupType == (int)PopupControll.sPopupType.EPOPUP_ADDON)
        {
            Models.PlayerInventoryItem PIItem = script.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
            {
                return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Wearing) &&
                        (PII.IsEquipped == true) &&
                        (PII.SlotID == (int)mClickItem.ItemType));			//	착용이고 착용하고 속성이 같으면
            });
            if (PIItem != null && mClickItem.iSlotType == 18)
            {
                Rect rectTemp = new Rect(-1, -1, 0, 0);
                PopupControll.SecondPopup((int)PopupControll.sPopupType.EPOPUP_EQUIP, 0, rectTemp, iDepth, eInout.eIn, PIItem, ownStatue, script);
            }
        }
    }

    /// <summary>
    /// Sends a move request between inventory and wearing slots. bEquip true moves mClickItem from
    /// its inventory slot into the wearing slot chosen below. False looks up a free inventory slot
    /// and moves the item back there; nothing is sent when no slot is found.
    /// </summary>
    void SendEquip(bool bEquip, int iEquipOpt)
    {
        if (bEquip == true)
        {
            // The target wearing slot defaults to the item type. A vehicle goes to the
            // RightAccessory slot number, and iEquipOpt above 0 overrides either case with
            // Weapon2, as the "EQUIP WEAPON 2" button does.
            int iTemp = (int)mClickItem.ItemType;

            if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
                iTemp = (int)InventoryManagerScript.sItemType.eItemType_RightAccessory;
            if (iEquipOpt > 0)
                iTemp = (int)InventoryManagerScript.sItemType.eItemType_Weapon2;

            CnEvent evt = new CnEvent(2, 3, 1);
            CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, (int)mClickItem.SlotID, (int)InventoryManagerScript.sInvenType.eInvenType_Wearing, iTemp, mClickItem);
        }
        else
        {
            // The first event asks for a free slot of the inventory; a negative result in evt[0]
            // means none, and the unequip is then skipped without a message.
            CnEvent evt;
            evt = new CnEvent(5, 16, 6);
            CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, 0);
            int iNfull = (int)evt[0];
            if (iNfull > -1)
            {
                evt = new CnEvent(2, 3, 1);
                CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Wearing, (int)mClickItem.SlotID, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, iNfull, mClickItem);	//	해제
            }
        }
    }

    /// <summary>
    /// Moves mClickItem between the bank and the inventory, in whichever direction it is not
    /// already in. Both directions first ask for a free slot in the destination and show a message
    /// box, sending nothing, when the answer is negative.
    /// </summary>
    void SendBank()
    {
		if (mClickItem == null)
			return;
        // Bank items go to the inventory; anything else, inventory items included, goes to the
        // bank.
        if (mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Bank)
        {
            CnEvent evt;

            evt = new CnEvent(5, 16, 6);
            CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, 0);
            int iNfull = (int)evt[0];
            // A negative slot means the destination is full; the request is skipped after the
            // message.
            if (iNfull < 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok,
                                                            null,
                                                            "",
                                                            "",
														"Inventory is full");
                return;
            }

            evt = new CnEvent(2, 3, 1);
			Logger.Log("click slot "+mClickItem.SlotID.ToString()+" inven slot "+iNfull.ToString());
            CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Bank, (int)mClickItem.SlotID,
                (int)InventoryManagerScript.sInvenType.eInvenType_Inven, iNfull, mClickItem);
        }
        else
        {
            // The same free-slot query as above, but aimed at the bank inventory type.
            CnEvent evt;

            evt = new CnEvent(5, 16, 6);
            CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Bank, 0);
            int iNfull = (int)evt[0];
            if (iNfull < 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok,
                                                            null,
                                                            "",
                                                            "",
															"Bank is full!");
                return;
            }
            evt = new CnEvent(2, 3, 1);
			Logger.Log("click slot "+mClickItem.SlotID.ToString()+" bank slot "+iNfull.ToString());
            CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, (int)mClickItem.SlotID,
                (int)InventoryManagerScript.sInvenType.eInvenType_Bank, iNfull, mClickItem);
        }
    }

	/// <summary>
	/// Draws the barter price row. "price:" is drawn in a dark blue tint, then a cost string joins
	/// the Taros amount and each required item. For example, 500 Taros plus two of one item gives
	/// "500 TAROS, 2 x &lt;item name&gt;". GUI.color is reset to white after the label.
	/// </summary>
	void DrawBarterPopupCost(BarterElement barter)
	{
		rectPrice.x = 20f + rectMoney.x;
		rectPrice.y = rectMoney.y;

		GUI.color = new Color(0.0f, 0.22f, 0.44f);
		GUI.Label(rectPrice, TextManager.GetStr("price:"));
		GUI.color = Color.white;

		// The cost string stays empty when no Taros cost and no usable item entries exist, and an
		// empty label is then drawn.
		string costText = "";
		if (barter.m_iBarterTaros > 0)
		{
			costText = barter.m_iBarterTaros.ToString() + " " + TextManager.GetStr("TAROS");
		}

		// All three arrays must be present. m_aID and m_aType are indexed with the same j as
		// m_aCount, so they must be at least as long as m_aCount.
		if (barter.m_aCount != null && barter.m_aID != null && barter.m_aType != null)
		{
			for (int j = 0; j < barter.m_aCount.Length; j++)
			{
				// Entries with a zero count or a zero id are skipped. Only their item names are
				// looked up, through a throwaway cnItemDisplayInfo with option 0.
				if (barter.m_aCount[j] > 0 && barter.m_aID[j] != 0)
				{
					cnItemDisplayInfo bartInfo = new cnItemDisplayInfo();
					bartInfo.SetData(barter.m_aType[j], barter.m_aID[j], 0);
					// The separator goes only between parts, so a barter with no Taros cost starts
					// directly with "2 x ...".
					if (costText.Length > 0)
					{
						costText += ", ";
					}
					costText += barter.m_aCount[j].ToString() + " x " + bartInfo.Name;
				}
			}
		}

		// The cost label starts 30 px left of the price row and is 300 px wide, leaving room for
		// long multi-item costs.
		Rect rectCost = new Rect(rectMoney.x - 30f, rectMoney.y, 300, 24);
		GUI.Label(rectCost, costText, moneyLabel);
	}

    /// <summary>
    /// Sends a purchase request for mClickItem, used by both the shop BUY and the buyback buttons.
    /// It refuses items whose weekly limit is used up and shows the limit in a message box. Slot
    /// type 9 and all other slot types send requests with different argument layouts.
    /// </summary>
    void SendBuy()
    {
		if (mClickItem == null)
			return;
        // Checked before any request. The message quotes the per-week maximum from
        // WeeklyLimitManager.
        if (WeeklyLimitManager.IsUsedUp((int)mClickItem.ItemType, mClickItem.iID))
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "",
                "You have already bought this week's limit of " + info.Name + " (" + WeeklyLimitManager.GetMax((int)mClickItem.ItemType, mClickItem.iID).ToString() + " per account, per week). It resets on Monday.");
            return;
        }

		
        // For slot type 9, only wearable types below 7 and vehicles send a request. It passes id,
        // type, 0 and the time limit, with no slot number.
        if (mClickItem.iSlotType == 9)
        {
            if ((int)mClickItem.ItemType < 7 || mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
            {
                CnEvent evt;

                evt = new CnEvent(2, 3, 1);
                CnEvent.SendEvent(evt, mClickItem.iID, (int)mClickItem.ItemType, 0, mClickItem.iTimeLimit);
            }
        }
        else
        {
            // Other sources send the slot number plus one, id, type, option and time limit; both
            // branches send the same event code and arguments.
            if ((int)mClickItem.ItemType < 7 && mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
            {
                CnEvent evt;

                evt = new CnEvent(2, 3, 3);
                CnEvent.SendEvent(evt, (int)mClickItem.SlotID + 1, (int)mClickItem.iID, (int)mClickItem.ItemType, mClickItem.iOpt, mClickItem.iTimeLimit);
            }
            else
            {
                CnEvent evt;

                evt = new CnEvent(2, 3, 3);
                CnEvent.SendEvent(evt, (int)mClickItem.SlotID + 1, (int)(mClickItem.iID), (int)(mClickItem.ItemType), (int)mClickItem.iOpt, mClickItem.iTimeLimit);
            }

        }
    }

    /// <summary>
    /// Asks for mClickItem to be deleted, but only when it sits in the normal inventory; items
    /// elsewhere are left alone.
    /// </summary>
    void SendDel()
    {
        if (mClickItem != null)
        {
            if (mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Inven)
            {
                CnEvent evt;

                evt = new CnEvent(2, 26);
                CnEvent.SendEvent(evt, "DeleteItem", mClickItem);
            }
        }
    }

    /// <summary>
    /// Sends a sell request. Wearable types below 7 sell one unit. General items pass iOpt as the
    /// count, so a whole stack sells at once.
    /// </summary>
    void SendSell()
    {
        if (mClickItem != null)
        {
            if ((int)mClickItem.ItemType < 7)
            {
                CnEvent evt = new CnEvent(2, 3, 4);
                CnEvent.SendEvent(evt, (int)mClickItem.iID, (int)mClickItem.ItemType, (int)mClickItem.SlotID, 1); // 개수
            }

            if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
            {
                CnEvent evt = new CnEvent(2, 3, 4);
                CnEvent.SendEvent(evt, (int)mClickItem.iID, (int)mClickItem.ItemType, (int)mClickItem.SlotID, mClickItem.iOpt); // 개수
            }
        }
    }

    /// <summary>
    /// Builds a preview avatar wearing the player's current gear with mClickItem swapped in, with
    /// dyes applied and a standing animation. It aims the try-on camera at it and opens the try-on
    /// panel by shifting the window left. Any earlier preview avatar is destroyed first, so
    /// repeated calls keep only one.
    /// </summary>
    void TryOn() // 착용 프리뷰...
    {
        cnAvatarStatus Player = script.status;

        sPCStyle sStyle = script.status.GetStyle();

        // tryOnAvatar is cleared when it points at the object about to be destroyed, so it does
        // not keep a reference to the destroyed object before ClearTryOnAvatar runs.
        if (OwnAvatar != null)
        {
            if (tryOnAvatar == OwnAvatar) tryOnAvatar = null;

            UnityEngine.Object.DestroyImmediate(OwnAvatar);
            OwnAvatar = null;
        }

        // A fresh GameObject with a cnAvatarStatus component becomes both OwnAvatar and
        // tryOnAvatar. High-quality skin is set before the look is built.
        ClearTryOnAvatar();
        OwnAvatar = new GameObject("TryOnAvatar");
        tryOnAvatar = OwnAvatar;
        OwnAvatar.AddComponent(typeof(cnAvatarStatus));
        cnAvatarStatus Avatar = OwnAvatar.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        Avatar.bHighQualitySkin = true;

        // The ten equip slots are copied from the player's status, so the preview starts as the
        // player's current appearance.
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP_W] = Player.iEquipSlot[(int)CnAvatar.EQUIP_W];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP_H] = Player.iEquipSlot[(int)CnAvatar.EQUIP_H];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP_S] = Player.iEquipSlot[(int)CnAvatar.EQUIP_S];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP_U] = Player.iEquipSlot[(int)CnAvatar.EQUIP_U];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP_L] = Player.iEquipSlot[(int)CnAvatar.EQUIP_L];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP_F] = Player.iEquipSlot[(int)CnAvatar.EQUIP_F];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP2_U] = Player.iEquipSlot[(int)CnAvatar.EQUIP2_U];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP2_L] = Player.iEquipSlot[(int)CnAvatar.EQUIP2_L];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP2_F] = Player.iEquipSlot[(int)CnAvatar.EQUIP2_F];
        Avatar.iEquipSlot[(int)CnAvatar.EQUIP_V] = Player.iEquipSlot[(int)CnAvatar.EQUIP_V];


        // With the Korean combine mode and a non-zero upper half of iOpt, the upper 16 bits are
        // used as the shown item id instead of iID. For example, an iOpt with upper half 5 shows
        // item 5 in the slot.
        if (localized.combine == eCombine.KOREA &&
            (mClickItem.iOpt >> 16 & 0xFFFF) > 0)
        {
            Avatar.iEquipSlot[AvatarUtil.GetItemTypeToSlotNumber((int)mClickItem.ItemType)] = mClickItem.iOpt >> 16;
        }
        else
        {
            Avatar.iEquipSlot[AvatarUtil.GetItemTypeToSlotNumber((int)mClickItem.ItemType)] = (int)mClickItem.iID;
        }


        // The preview gets the local avatar id and is registered like the local avatar, so it is
        // handled as the player's own avatar.
        Avatar.iID = Cached.localID;
        HideManager.RegisterLocalAvatar(Avatar);


		// DYE-CLOTHING: replace the candidate slot's dye with the item's own
		// dye so the preview shows the new color.
		int candSlot = AvatarUtil.GetItemTypeToSlotNumber((int)mClickItem.ItemType);
		// Dye values for 12 equip slots are copied from the current equipment, then the candidate
		// slot takes the clicked item's own color. The range check skips slot numbers outside the
		// array.
		int[] cloneDyes = new int[12];
		for (int i2 = 0; i2 < cloneDyes.Length; i2++) {
			cloneDyes[i2] = DyeManager.GetEquipDye(i2);
		}
		if (candSlot >= 0 && candSlot < cloneDyes.Length) {
			cloneDyes[candSlot] = DyeManager.ColorOfItem(mClickItem);
		}
		DyeManager.SetExplicitDye(Avatar, cloneDyes);
		// Load the dye textures of dyed clothing slots before the look is rebuilt.
		for (int di = 1; di <= 6; di++) {
			// Only slots 1 to 6 that have both a dye and an item get their dye texture loaded;
			// undyed or empty slots are skipped.
			if (cloneDyes[di] == 0) continue;
			if (Avatar.iEquipSlot[di] == 0) continue;
			DyeManager.LoadDyeTexture(di, Avatar.iEquipSlot[di]);
		}

        // SetLook runs after the slots and dyes are set, so the preview is built with the swapped
        // item and its color.
        Avatar.SetLook(sStyle);
        ((Component)Avatar.Model).animation.wrapMode = WrapMode.Loop;
        // The preview is placed at y -9000; the try-on camera is pointed at it through SetAvatar
        // below.
        OwnAvatar.transform.position = new Vector3(0, -9000, 0);

        cmOwnAvatar = script.cmTryOn;
        cnSimpleCharRenderCamera renderCam = cmOwnAvatar.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        renderCam.Distance = 2.2f;
        renderCam.SetAvatar(OwnAvatar.transform);
        // The camera is disabled so Unity does not render it on its own. Drawing happens when
        // TryonRender calls script.RenderTryOn.
        cmOwnAvatar.enabled = false;

        // The window moves left by the panel width less 15 (215 - 15 = 200 px). The panel then
        // starts at the window's right edge, 40 px lower. A window at x 710 moves to 510 and the
        // panel sits at 820. Closing the panel adds the 200 px back.
        rectWindow = new Rect(rectWindow.x - (rectTryon.width - 15), rectWindow.y, rectWindow.width, rectWindow.height);
        rectTryon = new Rect(rectWindow.x + rectWindow.width, rectWindow.y + vecTryonPos.y, rectTryon.width, rectTryon.height);

        bTryon = true;

        // The idle clip follows the avatar's animation style: 2 pistol, 3 rifle, 4 rocket, and 0,
        // 1 or any other value the plain stand.
        if (Avatar.iAniStyle == 0)
            ((Component)Avatar.Model).animation.Play("stand1");
        else if (Avatar.iAniStyle == 1)
            ((Component)Avatar.Model).animation.Play("stand1");
        else if (Avatar.iAniStyle == 2)
            ((Component)Avatar.Model).animation.Play("pistolstand1");
        else if (Avatar.iAniStyle == 3)
            ((Component)Avatar.Model).animation.Play("riflestand1");
        else if (Avatar.iAniStyle == 4)
            ((Component)Avatar.Model).animation.Play("rocketstand1");
        else
            ((Component)Avatar.Model).animation.Play("stand1");
    }

    /// <summary>
    /// Draws and handles the action buttons for the current popupType and mInout. A button's action
    /// runs on the GUI pass in which it was clicked, and most actions then close the popup through
    /// HidePopup. It runs inside DrawPopup's groups, so its early returns still let DrawPopup close
    /// both groups.
    /// </summary>
    void UpdateBut()
    {
        // The close button comes first, so second popups, which return right after it, offer only
        // close.
        if (GUI.Button(rectClose, "", close))
        {
            Event.current.Use();
            PopupControll.HidePopup(this);
			
			SoundUtil.ButtonSound();
        }
        // Every button below acts on the item; only first popups show them.
        if (bSecondPopup)
            return;


        // Another player's item can only be tried on. The button is hidden for vehicles, and
        // clicking again while the panel is open does nothing.
        if (mClickItem.isOtherItem)
        {
            // tryon enter
            if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle &&
                GUI.Button(rectTryonBut, TextManager.GetStr("TRY ON")))
            {
                if (!bTryon)
                {
                    switch ( mClickItem.ItemType )
	                {
                    case InventoryManagerScript.sItemType.eItemType_Weapon:
		                SoundUtil.Playsound( "Weapon_Equipped" );
						break;
					case InventoryManagerScript.sItemType.eItemType_UpperBody:
					case InventoryManagerScript.sItemType.eItemType_LowerBody:
					case InventoryManagerScript.sItemType.eItemType_Cliff:
					case InventoryManagerScript.sItemType.eItemType_Foot:
					case InventoryManagerScript.sItemType.eItemType_Cape:
					case InventoryManagerScript.sItemType.eItemType_LeftAccessory:
						SoundUtil.Playsound( "Clothing_Equipped" );
						break;
					}
                    TryOn();
                }
            }
        }
        else
        {
            // Trash is offered only for items on the inventory side that LockManager does not
            // lock. The lock check applies only to normal inventory slots.
            bool bLocked = false;
            if (mClickItem != null && mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Inven)
                bLocked = LockManager.IsLocked(mClickItem.SlotID);
            if (mInout == eInout.eIn && !bLocked)
            {
                if (GUI.Button(rectTrashBut, "", Trash))
                {
                    // Delete is sent for UI modes 0 to 4 and 7; in any other mode the trash button
                    // does nothing and the popup stays open.
                    switch (uiMode)
                    {
                        case 0:
                        case 3:
                        case 1:
                        case 2:
                        case 4:
                        case 7:
                            {
                                CnEvent evt = new CnEvent(2, 26);
                                CnEvent.SendEvent(evt, "DeleteItem", mClickItem);
                            }
                            PopupControll.HidePopup(this);
							
							SoundUtil.ButtonSound();
                            break;
                    }
                }
            }

            // In the normal inventory, weapons get two buttons, one per weapon slot, and other
            // items get one equip button. When EnableEquip refuses, the buttons are drawn greyed
            // out.
            if (popupType == (int)PopupControll.sPopupType.EPOPUP_INVENTORY)		// normal inventory
            {
                if ((int)mClickItem.ItemType == (int)InventoryManagerScript.sItemType.eItemType_Weapon)			// 무기
                {
                    if (script.EnableEquip((int)mClickItem.ItemType,
                                            (int)mClickItem.iID,
                                            (int)mClickItem.iOpt) == false)
                    {
                        // GUI.enabled is saved and restored so the greyed-out state does not carry
                        // over to later controls. Disabled buttons return false, so both weapon
                        // buttons are drawn.
                        bool color = GUI.enabled;
                        GUI.enabled = false;
                        if (!GUI.Button(rectWpn1But, TextManager.GetStr("EQUIP WEAPON") + " 1"))
                        {
                            GUI.Button(rectWpn2But, TextManager.GetStr("EQUIP WEAPON") + " 2");
                        }
                        GUI.enabled = color;
                    }
                    else
                    {
                        // The buttons choose the slot through iEquipOpt: 0 for weapon 1, 1 for
                        // weapon 2, which SendEquip maps to the Weapon2 slot.
                        if (GUI.Button(rectWpn1But, TextManager.GetStr("EQUIP WEAPON") + " 1"))
                        {
                            SendEquip(true, 0);
                            PopupControll.HidePopup(this);
							
							SoundUtil.ButtonSound();
                        }

                        else if (GUI.Button(rectWpn2But, TextManager.GetStr("EQUIP WEAPON") + " 2"))
                        {
                            SendEquip(true, 1);
                            PopupControll.HidePopup(this);
							
							SoundUtil.ButtonSound();
                        }
                    }
                }
                else
                {
                    // When equipping is refused, the greyed EQUIP button is drawn at rectWpn1But;
                    // the working one uses rectEquipBut.
                    if ((script.EnableEquip((int)mClickItem.ItemType,
                                            (int)mClickItem.iID,
                                            (int)mClickItem.iOpt)) == false)
                    {
                        bool color = GUI.enabled;
                        GUI.enabled = false;
                        GUI.Button(rectWpn1But, TextManager.GetStr("EQUIP"));
                        GUI.enabled = color;
                    }
                    else
                    {
                        if (GUI.Button(rectEquipBut, TextManager.GetStr("EQUIP")))
                        {
                            SendEquip(true, 0);
                            PopupControll.HidePopup(this);
							
							SoundUtil.ButtonSound();
                        }
                    }
                }
            }
            else if (popupType == (int)PopupControll.sPopupType.EPOPUP_TERSTORE)
            {
                // In the bank screen, the button moves the item out of its current side. SendBank
                // decides the direction from the slot type, and the outside label uses a rect
                // widened 70 px to the left.
                if (mInout == eInout.eIn)
                {
                    if (GUI.Button(rectBankBut, TextManager.GetStr("MOVE TO VAULT")))
                    {
                        SendBank();
                        PopupControll.HidePopup(this);
						
						SoundUtil.ButtonSound();
                    }
                }
                else
                {
                    Rect rectTemp = rectBankBut;
                    rectTemp.x -= 70;
                    rectTemp.width += 70;
                    if (GUI.Button(rectTemp, TextManager.GetStr("MOVE TO MY EQUIPMENT")))
                    {
                        SendBank();
                        PopupControll.HidePopup(this);

                        SoundUtil.ButtonSound();
                    }
                }

            }
            else if (popupType == (int)PopupControll.sPopupType.EPOPUP_TERMMAIL)		// Mail
            {
                // The mail state is queried on every draw. On the inventory side, ATTACH appears
                // only when the state is 0. On the mail side, the state selects ACCEPT or
                // UNATTACH.
                CnEvent evt;
                evt = new CnEvent(2, 3, 16);

                CnEvent.SendEvent(evt);
                int iNfull = (int)evt[0];

                if (mInout == eInout.eIn)
                {
                    if (iNfull == 0)
                    {
                        if (GUI.Button(rectEquipBut, TextManager.GetStr("ATTACH")))
                        {
                            InventoryManagerScript MyScript = (InventoryManagerScript)GlobalManager.GetManager((int)cnClientDefine.Managers.Inventory).GetComponent(typeof(InventoryManagerScript));

                            // The item's table row is fetched to read its trade flag: the general
                            // table for general items, the equipment table for the rest.
                            evt = new CnEvent(1, 1);
                            int iCanTrade;
                            if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                            {
                                CnEvent.SendEvent(evt, AvatarUtil.ItemTypeToTableType((int)mClickItem.ItemType),
                                    GeneralItemTableScript.Type.eType_Index, (int)mClickItem.iID);
                                GeneralItemElement Inven = (GeneralItemElement)evt[0];

                                iCanTrade = Inven.m_iTradeAble;
                            }
                            else
                            {
                                CnEvent.SendEvent(evt, AvatarUtil.ItemTypeToTableType((int)mClickItem.ItemType),
                                    EquipmentItemTableScript.Type.eType_Index, (int)mClickItem.iID);
                                ItemElement Inven = (ItemElement)evt[0];

                                iCanTrade = Inven.m_iTradeAble;

                                // Korean combine items (non-zero upper half of iOpt) become
                                // untradable. The Korean enchant check comes after it, so an
                                // enchant level above 1 sets the item tradable again even when it
                                // is combined.
                                if (localized.combine == eCombine.KOREA &&
                                    (mClickItem.iOpt >> 16 & 0xFFFF) > 0)
                                {
                                    iCanTrade = 0;
                                }
                                if (localized.korEnchant == eKorEnchant.KOREAN &&
                                    (mClickItem.iOpt & 0xFFFF) > 1)
                                {
                                    iCanTrade = 1;
                                }
                            }

                            // Untradable items show an error box and the popup still closes below.
                            if (iCanTrade == 0)
                            {
                                cnSystemMessageManager.SendSystemMessageBox(null, (int)cnMessageID.TRADE_NOITEM_ERROR, "", "", null);
                            }
                            else
                            {
                                // check empty & insert item
                                int iCnt = 0;
                                // Items with slot type 15 fill the four attach slots. Each sets
                                // bit BankSlotID + 1 in iboxSlot. With items in slots 0 and 2,
                                // iboxSlot is 2 + 8 = 10; the first clear bit from 1 to 4 is bit
                                // 2, so the item goes to slot 1.
                                int iboxSlot = 0;
                                //check emtpySlot
                                foreach (var item in MyScript.PlayerInventoryList)
                                {
                                    if (item.iSlotType == 15)
                                    {
                                        iCnt++;
                                        iboxSlot += (1 << ((int)item.BankSlotID + 1));
                                    }
                                }

                                // Attaching needs fewer than four items already attached and an
                                // item taken from the normal inventory.
                                if (iCnt < 4 &&
                                    mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Inven)
                                {
                                    //empty found
                                    for (int j = 1; j < 4 + 1; j++)
                                    {
                                        if ((iboxSlot & (1 << j)) == 0)
                                        {
                                            Logger.Log("slot num " + (j - 1));
                                            MyScript.AttachMailItem((Models.PlayerInventoryItem)mClickItem,
                                                1, j - 1, true);
                                            // 1 : trade location :: MAIL , store -> 0
                                            break;
                                        }
                                    }
                                }
                            }

                            PopupControll.HidePopup(this);
							
							SoundUtil.ButtonSound();
                        }
                    }
                }
                else
                {
                    // ACCEPT moves the mail item into a free inventory slot, or shows the
                    // full-inventory error. UNATTACH only resets the local item record to the
                    // inventory with BankSlotID 0; no event is sent here.
                    switch (iNfull)
                    {
                        case (int)InventoryManagerScript.nFull.ACCEPT:
                            if (GUI.Button(rectEquipBut, TextManager.GetStr("ACCEPT")))
                            {
                                evt = new CnEvent(5, 16, 6);
                                CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, 0);
                                int iSlot = (int)evt[0];

                                if (iSlot >= 0)
                                {
                                    evt = new CnEvent(2, 3, 6);
                                    CnEvent.SendEvent(evt, (int)mClickItem.SlotID, (int)iSlot, null);
                                }
                                else
                                {
                                    cnSystemMessageManager.SendSystemMessageBox(null, (int)cnMessageID.MAIL_NFULL_ERROR, "", "", null);
                                }


                                PopupControll.HidePopup(this);
								
								SoundUtil.ButtonSound();
                            }
                            break;

                        case (int)InventoryManagerScript.nFull.UNATTACH:
                            if (GUI.Button(rectEquipBut, TextManager.GetStr("UNATTACH")))
                            {
                                mClickItem.iSlotType = (int)InventoryManagerScript.sInvenType.eInvenType_Inven;
								mClickItem.BankSlotID = 0;

                                PopupControll.HidePopup(this);
								
								SoundUtil.ButtonSound();
                            }
                            break;
                    }

                }
            }
            else if (popupType == (int)PopupControll.sPopupType.EPOPUP_SHOP)		// shop
            {
                // A shop item for sale shows TRY ON and BUY; an owned item on the inventory side
                // shows SELL, except vehicles.
                if (mInout == eInout.eOut)
                {
                    // When EnableTryEquip refuses, a greyed TRY ON button is drawn instead of
                    // hiding it. Vehicles get no try-on in either case.
                    if (script.EnableTryEquip((int)mClickItem.ItemType, (int)mClickItem.iID, (int)mClickItem.iOpt))
                    {
                        // tryon enter
                        if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle &&
                            GUI.Button(rectTryonBut, TextManager.GetStr("TRY ON")))
                        {
                            if (!bTryon)
                            {
                                switch (mClickItem.ItemType)
                                {
                                    case InventoryManagerScript.sItemType.eItemType_Weapon:
                                        SoundUtil.Playsound("Weapon_Equipped");
                                        break;
                                    case InventoryManagerScript.sItemType.eItemType_UpperBody:
                                    case InventoryManagerScript.sItemType.eItemType_LowerBody:
                                    case InventoryManagerScript.sItemType.eItemType_Cliff:
                                    case InventoryManagerScript.sItemType.eItemType_Foot:
                                    case InventoryManagerScript.sItemType.eItemType_Cape:
                                    case InventoryManagerScript.sItemType.eItemType_LeftAccessory:
                                        SoundUtil.Playsound("Clothing_Equipped");
                                        break;
                                }
                                TryOn();
                            }
                        }
                    }
                    else
                    {
                        bool color = GUI.enabled;
                        GUI.enabled = false;
                        GUI.Button(rectTryonBut, TextManager.GetStr("TRY ON"));
                        GUI.enabled = color;
                    }

                    if (GUI.Button(rectBuyBut, TextManager.GetStr("BUY")))
                    {
						// Random.Range with integers excludes the upper bound, so the number is 0
						// or 1 and the sound is "Purchase01" or "Purchase02".
						SoundUtil.Playsound( "Purchase0"+ (UnityEngine.Random.Range(0,2)+1).ToString());
                        SendBuy();

                        PopupControll.HidePopup(this);
                    }
                }
                else if (mInout == eInout.eIn)
                {
                    if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle &&
                        GUI.Button(rectEquipBut, TextManager.GetStr("SELL")))
                    {
						SoundUtil.MoneySound();
                        SendSell();

                        PopupControll.HidePopup(this);
                    }
                }
            }
            else if (popupType == (int)PopupControll.sPopupType.EPOPUP_INVENTORY_TRADE_MG)
            {
                // An item already in trade can be removed only from the Trade slot, and only when
                // the inventory has room. Trade_Eat items get no button here.
                if ((mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Trade) ||
                    (mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Trade_Eat))
                {
					if( mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Trade )
					{
		                Rect rectTemp = rectBankBut;

	                    rectTemp.x -= 70;
	                    rectTemp.width += 70;
	                    if (GUI.Button(rectTemp, TextManager.GetStr("REMOVE FROM TRADE")))
	                    {
	                        CnEvent evt;

	                        evt = new CnEvent(5, 16, 6);
	                        CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, 0);
	                        int iNfull = (int)evt[0];
	                        if (iNfull > -1)
	                        {
	                            evt = new CnEvent(2, 3, 5);
	                            CnEvent.SendEvent(evt, (short)mClickItem.iID, (short)mClickItem.iSlotType, mClickItem.iOpt, mClickItem.SlotID);
	                        }
	                        else
	                        {
	                            cnSystemMessageManager.SendSystemMessageBox(null, (int)cnMessageID.TRADE_NOINVEN_ERROR, "", "", null);
	                        }
	                        PopupControll.HidePopup(this);
	                    }
					}
                }
                else
                {
                    // Worn items cannot be offered. Others get ADD, which picks the lowest free
                    // trade slot from 0 to 4.
                    if (mClickItem.iSlotType != (int)InventoryManagerScript.sInvenType.eInvenType_Wearing)
                    {
                        if (GUI.Button(rectEquipBut, TextManager.GetStr("ADD")))
                        {
                            CnEvent evt;

                            SoundUtil.ButtonSound();

                            // The loop stops at the first slot with no trade item. With slots 0
                            // and 1 taken, iSlot ends at 2. If all five are taken, PIT stays
                            // non-null, nothing is sent, and the popup still closes.
                            int iSlot = 0;
                            Models.PlayerInventoryItem PIT = null;

                            InventoryManagerScript InvenScript = (InventoryManagerScript)GlobalManager.GetManager((int)cnClientDefine.Managers.Inventory).GetComponent(typeof(InventoryManagerScript));
                            for (iSlot = 0; iSlot < 5; iSlot++)
                            {
                                PIT = InvenScript.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
                                {
                                    return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Trade) &&
                                            (PII.SlotID == (int)iSlot));
                                });
                                if (PIT == null)
                                    break;
                            }

                            evt = new CnEvent(2, 3, 0);
                            if (PIT == null)
                            {
                                CnEvent.SendEvent(evt, (int)mClickItem.SlotID, (int)mClickItem.iID, (int)mClickItem.ItemType, 0, iSlot);
                            }

                            PopupControll.HidePopup(this);
                        }
                    }
                }
            }

            else if (popupType == (int)PopupControll.sPopupType.EPOPUP_BUYBACK)		// buyback
            {
                if (GUI.Button(rectEquipBut, TextManager.GetStr("BUY BACK")))
                {
                    SoundUtil.Playsound("Purchase0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());
                    SendBuy();

                    PopupControll.HidePopup(this);
                }
            }
            else if (popupType == (int)PopupControll.sPopupType.EPOPUP_ADDON)		// addon
            {
                // 임시버퍼에서 드러오는 경우
                if (mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_TempAddOn)
                {
                    // An item waiting in the temporary add-on buffer can be taken back only when
                    // the inventory has a free slot; the request is keyed by BankSlotID.
                    Rect temp = rectBankBut;
                    temp.x -= 70;
                    temp.width += 70;
                    if (GUI.Button(temp, TextManager.GetStr("REMOVE FROM STORE")))
                    {
                        CnEvent evt = new CnEvent(5, 16, 6);
                        CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, 0);

                        int iNfull = (int)evt[0];
                        if (iNfull > -1)
                        {
                            evt = new CnEvent(2, 3, 3);
                            CnEvent.SendEvent(evt, mClickItem.BankSlotID);
                        }
                        else
                        {
                            cnSystemMessageManager.SendSystemMessageBox(null, (int)cnMessageID.TRADE_NOINVEN_ERROR, "", "", null);
                        }
                        PopupControll.HidePopup(this);
                    }
                }
                else if (mClickItem.iSlotType == 18)
                {
                    // For an item listed with slot type 18, TRY ON follows the same rules as the
                    // shop. BUY checks for a free inventory slot, then sends the listing's
                    // BankSlotID and its Taros price.
                    if (mInout == eInout.eOut)
                    {
                        if (script.EnableTryEquip((int)mClickItem.ItemType, (int)mClickItem.iID, (int)mClickItem.iOpt))
                        {
                            // tryon enter
                            if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle &&
                                GUI.Button(rectTryonBut, TextManager.GetStr("TRY ON")))
                            {
                                if (!bTryon)
                                {
                                    switch (mClickItem.ItemType)
                                    {
                                        case InventoryManagerScript.sItemType.eItemType_Weapon:
                                            SoundUtil.Playsound("Weapon_Equipped");
                                            break;
                                        case InventoryManagerScript.sItemType.eItemType_UpperBody:
                                        case InventoryManagerScript.sItemType.eItemType_LowerBody:
                                        case InventoryManagerScript.sItemType.eItemType_Cliff:
                                        case InventoryManagerScript.sItemType.eItemType_Foot:
                                        case InventoryManagerScript.sItemType.eItemType_Cape:
                                        case InventoryManagerScript.sItemType.eItemType_LeftAccessory:
                                            SoundUtil.Playsound("Clothing_Equipped");
                                            break;
                                    }
                                    TryOn();
                                }
                            }
                        }
                        else
                        {
                            bool color = GUI.enabled;
                            GUI.enabled = false;
                            GUI.Button(rectTryonBut, TextManager.GetStr("TRY ON"));
                            GUI.enabled = color;
                        }
                    }

                    if (GUI.Button(rectBuyBut, TextManager.GetStr("BUY")))
                    {
                        CnEvent evt = new CnEvent(5, 16, 6);
                        CnEvent.SendEvent(evt, (int)InventoryManagerScript.sInvenType.eInvenType_Inven, 0);

                        int iNfull = (int)evt[0];
                        if (iNfull > -1)
                        {
                            evt = new CnEvent(2, 3, 4);
                            CnEvent.SendEvent(evt, mClickItem.BankSlotID, mClickItem.iTaros);
                        }
                        else
                        {
                            cnSystemMessageManager.SendSystemMessageBox(null, (int)cnMessageID.TRADE_NOINVEN_ERROR, "", "", null);
                        }
                        PopupControll.HidePopup(this);
                    }
                }
                else if (mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_Inven &&
                         GUI.Button(rectBuyBut, TextManager.GetStr("ADD")))
                {
                    // ADD takes the lowest TempAddOn BankSlotID below Panel_UserStore.MaxSlots
                    // that is unused. When every slot is taken, nothing is sent but the popup
                    // closes.
                    int iSlot = 0;
                    Models.PlayerInventoryItem PIT = null;

                    InventoryManagerScript InvenScript = (InventoryManagerScript)GlobalManager.GetManager((int)cnClientDefine.Managers.Inventory).GetComponent(typeof(InventoryManagerScript));
                    for (iSlot = 0; iSlot < Panel_UserStore.MaxSlots; iSlot++)
                    {
                        PIT = InvenScript.PlayerInventoryList.Find(delegate(Models.PlayerInventoryItem PII)
                        {
                            return ((PII.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_TempAddOn) &&
                                    (PII.BankSlotID == (int)iSlot));
                        });
                        if (PIT == null)
                            break;
                    }
                    if (PIT == null)
                    {
                        CnEvent evt = new CnEvent(2, 3, 5);
                        CnEvent.SendEvent(evt, (int)iSlot, mClickItem);
                    }
                    PopupControll.HidePopup(this);
                }
            }
            // costume enchant
            else if ( popupType == ( int )PopupControll.sPopupType.EPOPUP_COSTUME )
			{
                // Only weapons, upper body, lower body and foot items get costume buttons; other
                // types leave UpdateBut here with no buttons.
                if ((int)mClickItem.ItemType != (int)InventoryManagerScript.sItemType.eItemType_Weapon &&
                    mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_UpperBody &&		//상의
                    mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_LowerBody &&		//하의
                    mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Foot)			//신발

                    return;

                InventoryManagerScript InvenScript = (InventoryManagerScript)GlobalManager.GetManager((int)cnClientDefine.Managers.Inventory).GetComponent(typeof(InventoryManagerScript));

                // Two stacked buttons at y 360 and 390. They offer the two places the item is not
                // in, among inventory, style slot and stats slot.
                Rect newRectBut = new Rect(100, 360, 190, 28);

                if ( mClickItem.iSlotType == ( int )eInvenType.eInvenType_Inven )
                {
                    if ( GUI.Button( newRectBut, TextManager.GetStr("MOVE TO STYLE SLOT") ) )
                    {
                        InvenScript.AttachCombiItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_CombiCloth );
                        PopupControll.HidePopup( this );
                    }

                    newRectBut = new Rect( 100, 390, 190, 28 );
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO STATS SLOT" ) ) )
                    {
                        InvenScript.AttachCombiItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_ClothEnchant );
                        PopupControll.HidePopup( this );
                    }
                }

                else if ( mClickItem.iSlotType == ( int )eInvenType.eInvenType_CombiCloth )
                {
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO MY STUFF" ) ) )
                    {
                        InvenScript.DetachCombiItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_CombiCloth );
                        PopupControll.HidePopup( this );
                    }
                    
                    newRectBut = new Rect( 100, 390, 190, 28 );
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO STATS SLOT" ) ) )
                    {
                        // A move between style and stats detaches first and attaches the item
                        // returned by DetachCombiItem to the other slot.
                        Models.PlayerInventoryItem tempPIItem = InvenScript.DetachCombiItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_CombiCloth );
                        InvenScript.AttachCombiItem( tempPIItem, ( int )eInvenType.eInvenType_ClothEnchant );
                        PopupControll.HidePopup( this );
                    }
                }

                else if ( mClickItem.iSlotType == ( int )eInvenType.eInvenType_ClothEnchant )
                {
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO MY STUFF" ) ) )
                    {
                        InvenScript.DetachCombiItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_ClothEnchant );
                        PopupControll.HidePopup( this );
                    }
					
                    newRectBut = new Rect( 100, 390, 190, 28 );
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO STYLE SLOT" ) ) )
                    {
                        Models.PlayerInventoryItem tempPIItem = InvenScript.DetachCombiItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_ClothEnchant );
                        InvenScript.AttachCombiItem( tempPIItem, ( int )eInvenType.eInvenType_CombiCloth );
                        PopupControll.HidePopup( this );
                    }
                }
            }

            else if ( popupType == ( int )PopupControll.sPopupType.EPOPUP_ENCHANT )
            {
                // The same four item types as costume combination. The single button moves an
                // inventory item into the enchant slot or back.
                if ( (int)mClickItem.ItemType != (int)InventoryManagerScript.sItemType.eItemType_Weapon &&
                    mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_UpperBody &&		//상의
                    mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_LowerBody &&		//하의
                    mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Foot )			//신발

                    return;
                InventoryManagerScript InvenScript = ( InventoryManagerScript )GlobalManager.GetManager( ( int )cnClientDefine.Managers.Inventory ).GetComponent( typeof( InventoryManagerScript ) );
                
                Rect newRectBut = new Rect( 100, 375, 190, 28 );

                if ( mClickItem.iSlotType == ( int )eInvenType.eInvenType_Inven )
                {
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO ENCHANT SLOT" ) ) )
                    {
                        InvenScript.AttachEnchantItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_Enchant );
                        PopupControll.HidePopup( this );
                    }
                }
                else if ( mClickItem.iSlotType == ( int )eInvenType.eInvenType_Enchant )
                {
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO MY STUFF" ) ) )
                    {
                        InvenScript.DetachEnchantItem( ( Models.PlayerInventoryItem )mClickItem, ( int )eInvenType.eInvenType_Enchant );
                        PopupControll.HidePopup( this );
                    }
                }
            }
			
            else if ( popupType == ( int )PopupControll.sPopupType.EPOPUP_ENCHANTCOMBIBUT )
            {
				Rect newRectBut;
				
                // Sends the enchant request with no arguments and closes the popup.
                newRectBut = new Rect( 100, 375, 190, 28 );
                if ( GUI.Button( newRectBut, TextManager.GetStr( "ENCHANT" ) ) )
                {
                    CnEvent evt = new CnEvent( 2, 3, 8 );
                    CnEvent.SendEvent(evt);

                    PopupControll.HidePopup( this );
                }
            }

            else if ( popupType == ( int )PopupControll.sPopupType.EPOPUP_BREAK )
            {
                // An item already in a break slot can be moved back. An item that DismantleHelper
                // allows to break can be moved into the first free break slot, if one exists.
                InventoryManagerScript InvenScript = (InventoryManagerScript)GlobalManager.GetManager((int)cnClientDefine.Managers.Inventory).GetComponent(typeof(InventoryManagerScript));

                Rect newRectBut;
                
                if ( Helpers.DismantleHelper.IsBreakSlotType( mClickItem.iSlotType ) )
                {
                    newRectBut = new Rect( 100, 375, 190, 28 );
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO MY STUFF" ) ) ) 
                    {
                        InvenScript.DetachBreakItem( ( Models.PlayerInventoryItem )mClickItem, mClickItem.iSlotType );
                        PopupControll.HidePopup( this );
                    }
                }
                else if ( Helpers.DismantleHelper.CanBreak( mClickItem ) )
                {
                    newRectBut = new Rect( 100, 375, 190, 28 );
                    if ( GUI.Button( newRectBut, TextManager.GetStr( "MOVE TO BREAK SLOT" ) ) )
                    {
                        if ( !InvenScript.HasFreeBreakSlot() ) // 빈슬롯이 있을때만 붙일수 있음
                        {
                            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, GlobalManager.GetManager((int)cnClientDefine.Managers.Inventory), "", "", TextManager.GetStr("All four break slots are full."));
                        }
                        else 
                        {
                            InvenScript.AttachBreakItemToFirstFree( ( Models.PlayerInventoryItem )mClickItem ); // 무조건 첫번째 슬롯으로..
                        }
                        PopupControll.HidePopup( this );
                        // The popup is closed either way, including after the full-slots message,
                        // and UpdateBut ends at once.
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the small context tag above the panel, in window coordinates, with black text. It
    /// shows For Sale, Offered, STYLE, STATS, or Equipped for inventory second popups. Other
    /// players' items get no tag, and GUI.color is saved and restored around it.
    /// </summary>
    void DrawTag()
    {
		if( mClickItem.isOtherItem )
			return;
		
        Color color = GUI.color;
        if (popupType == (int)PopupControll.sPopupType.EPOPUP_SHOP)										// shoppopup
        {
            if (mInout == eInout.eOut)
            {
				GUI.Label(rectTag, "", textureTag);
				GUI.color = Color.black;
				GUI.Label(rectTagStr, TextManager.GetStr("For Sale"));
            }
        }
        else if (popupType == (int)PopupControll.sPopupType.EPOPUP_INVENTORY_TRADE_MG)						// Trade
        {
            if (mInout == eInout.eOut)
            {
				GUI.Label(rectTag, "", textureTag);
				GUI.color = Color.black;
				GUI.Label(rectTagStr, TextManager.GetStr("Offered"));
            }
        }

        else if (popupType == (int)PopupControll.sPopupType.EPOPUP_COSTUME)											// 코스튬 콤비네이션
        {
            if (mClickItem.iSlotType == (int)InventoryManagerScript.sInvenType.eInvenType_CombiCloth)
            {
				GUI.Label(rectTag, "", textureTag);
				GUI.color = Color.black;
				GUI.Label(rectTagStr, TextManager.GetStr("STYLE"));
            }
			else if( mClickItem.iSlotType == ( int )InventoryManagerScript.sInvenType.eInvenType_ClothEnchant )
            {
				GUI.Label(rectTag, "", textureTag);
				GUI.color = Color.black;
				GUI.Label(rectTagStr, TextManager.GetStr("STATS"));
            }
        }
        // Inventory second popups say Equipped whether they sit inside (eIn) or outside (eOut).
        if (bSecondPopup && popupType == (int)PopupControll.sPopupType.EPOPUP_INVENTORY)		// 간소 팝업에서 //normal inventory popup
        {
            if (mInout == eInout.eIn)
            {
                GUI.Label(rectTag, "", textureTag);
                GUI.color = Color.black;
                GUI.Label(rectTagStr, TextManager.GetStr("Equipped"));
			}
            if (mInout == eInout.eOut)
            {
                GUI.Label(rectTag, "", textureTag);
                GUI.color = Color.black;
                GUI.Label(rectTagStr, TextManager.GetStr("Equipped"));
            }
        }
        GUI.color = color;
    }

    /// <summary>
    /// Draws the try-on panel: the rendered avatar, a close button, two turn buttons and
    /// drag-to-turn. Closing moves the window back by the 200 px TryOn shifted it and removes the
    /// preview.
    /// </summary>
    void TryonRender()
    {
        Event ev;

        // try on 하고 다른 팝업을 통해 착용(위치가 변해도)에도 강제로 움직여 줌
        if (PopupControll.showAtCenter)
        {
            // With centered popups, another player's item draws the panel at a center-relative
            // spot, so it follows the centered window. Otherwise rectTryon is used as TryOn set
            // it.
            Rect tempy = new Rect( GlobalUIScaler.GetRelativeX(rectTryon.width + 94, 0, GlobalUIScaler.GUIAnchor.Center),
                GlobalUIScaler.GetRelativeY(rectTryon.height - 37, 0, GlobalUIScaler.GUIAnchor.Center), rectTryon.width, rectTryon.height);
            GUI.BeginGroup( mClickItem.isOtherItem ? tempy : rectTryon, tryonback);
        }
        else
        {
            GUI.BeginGroup(rectTryon, tryonback);
        }

        // The avatar is drawn inside the group, so rectTryonRender and the button rects are
        // relative to the panel.
        script.RenderTryOn(rectTryonRender);

        if (GUI.Button(rectTryonClose, "", close))
        {
            // Reverses TryOn's shift of rectTryon.width - 15; this must use the same width, or the
            // window drifts after each open and close.
            rectWindow = new Rect(rectWindow.x + (rectTryon.width - 15), rectWindow.y, rectWindow.width, rectWindow.height);
            bTryon = false;
            RemoveTry();
        }
        // RepeatButton reports true on each pass while held, so the turn scales with frame time.
        // At fSpeed 100 and a 0.016 s frame, each pass turns about 1.6 degrees.
        if (GUI.RepeatButton(rectLeftTurn, "", rightTurn))
        {
            if (OwnAvatar != null)
                OwnAvatar.transform.Rotate(0, Time.smoothDeltaTime * fSpeed, 0);
        }
        if (GUI.RepeatButton(rectRightTurn, "", leftTurn))
        {
            if (OwnAvatar != null)
                OwnAvatar.transform.Rotate(0, Time.smoothDeltaTime * -fSpeed, 0);
        }

        // A left-button drag over the render area turns the avatar by the horizontal mouse delta
        // in degrees. Drags over the buttons are ignored, and a handled drag is consumed.
        ev = Event.current;
        if (ev.type == EventType.MouseDrag && ev.button == 0)
        {
            if (OwnAvatar != null)
            {
                if (rectTryonRender.Contains(ev.mousePosition) &&
                    !rectLeftTurn.Contains(ev.mousePosition) &&
                    !rectRightTurn.Contains(ev.mousePosition) &&
                    !rectTryonClose.Contains(ev.mousePosition))
                {
                    OwnAvatar.transform.Rotate(0.0f, -ev.delta.x, 0.0f);
                    ev.Use();
                }
            }
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws the try-on panel only while it is open, with the inventory skin and the same UI scale
    /// and depth as DrawPopup. The previous skin is restored after.
    /// </summary>
    public override void DrawTryonOverlay()
    {
        if (!bTryon)
            return;
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        GUISkin saveSkin = GUI.skin;
        GUI.skin = skin;
        GUI.depth = 5;
        TryonRender();
        GUI.skin = saveSkin;
    }

    /// <summary>
    /// Draws the whole popup each GUI pass. It nests the window group, then the tag, then the panel
    /// group. Inside the panel come the stat strip, icon, name, level, description, stats or rental
    /// text, info rows, price row and, last, the buttons. After the groups close, it draws the
    /// collection button below the window and updates rectWindow through ApplyBottomBump.
    /// </summary>
    public override void DrawPopup()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        GUISkin saveSkin = GUI.skin;
        GUI.skin = skin;
        GUI.depth = 5;
        // A copy of the skin's label style, centered, used for the stat numbers so the shared
        // style is not changed.
        GUIStyle lab = new GUIStyle(GUI.skin.GetStyle("label"));
        lab.alignment = TextAnchor.MiddleCenter;
        if (PopupControll.showAtCenter)
        {
            // With centered popups, another player's item is placed relative to the screen center;
            // other items keep rectWindow.
            Rect tempy = mClickItem.isOtherItem ?
                new Rect(GlobalUIScaler.GetRelativeX(.1f, rectWindow.width, GlobalUIScaler.GUIAnchor.Center),
                         GlobalUIScaler.GetRelativeY(rectWindow.width + 100, 0, GlobalUIScaler.GUIAnchor.Center), rectWindow.width, rectWindow.height)
                : rectWindow;
            GUI.BeginGroup(tempy);
        }
        else
        {
            GUI.BeginGroup(rectWindow);
        }
        // The tag is drawn before the panel group, in window coordinates, so it sits above the
        // panel's 14 px top offset.
        DrawTag();

        GUI.BeginGroup(rectPop, window);
                
        #region eqip info

        Rect[] animIcon;              
        Rect[] animLabel;     
        
        // Vehicles have no stat strip. For other items, the four stats are centered each pass, so
        // only non-zero stats take columns.
        if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
            int[] animStat = new int[4] {info.iPointRat, info.iGroupRat, info.iDefenseRat, info.iHealthRat};
            LayoutStatColumns(animStat, 176f, 219f, out animIcon, out animLabel);         
            rectIconPoint    = animIcon[0];
            rectIconGroup    = animIcon[1];
            rectIconDef      = animIcon[2];
            rectIconHealth   = animIcon[3];
            rectOneLabel      = animLabel[0];
            rectGroupLabel    = animLabel[1];
            rectDefenseLabel  = animLabel[2];
            rectHealthLabel   = animLabel[3];

			// The native textures are loaded on first use. If the background is missing, the
			// skin's equipinfo style is drawn instead and no icons appear.
			EnsureEquipInfoTextures();
			if ( equipInfoBgStyle != null )
			{
				GUI.Label( rectEquipInfo, GUIContent.none, equipInfoBgStyle );
				if ( animStat[0] != 0 )	DrawEquipIcon( equipIconPointStyle, rectIconPoint );
				if ( animStat[1] != 0 )	DrawEquipIcon( equipIconGroupStyle, rectIconGroup );
				if ( animStat[2] != 0 )	DrawEquipIcon( equipIconDefStyle, rectIconDef );
				if ( animStat[3] != 0 )	DrawEquipIcon( equipIconHealthStyle, rectIconHealth );
			}

			else GUI.Label( rectEquipInfo, "", equipinfo );
	
        }

        #endregion

        #region icon frame

		// A red frame marks items of types below Weapon2, or vehicles, that EnableEquip refuses.
		// Other items get a frame style keyed by rarity, such as "FFSLOT_2".
		if( ( (int)mClickItem.ItemType < ( int )InventoryManagerScript.sItemType.eItemType_Weapon2
            || mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle )
            && script.EnableEquip((int)mClickItem.ItemType, (int)mClickItem.iID, (int)mClickItem.iOpt) == false)
		{
            GUI.Label(rectIcon, "", redBox);
		}
		else
		{
				GUI.Label(rectIcon , "", Cached.GUIStyles[string.Format("FFSLOT_{0}", mClickItem.iRarity)]);
		}
		
        #endregion

        GUI.DrawTexture(rectIcon, info.Icon);
        MonsterCardManager.DrawMobOverlay(rectIcon, info.iType, info.iID);
        // Enchant and combine overlays apply only to item types 0 to 3. The upper 16 bits of iOpt
        // mark a combined item and the lower 16 bits hold the enchant level.
        if ((int)mClickItem.ItemType <= 3)
        {
            short iEnchant = (short)(mClickItem.iOpt >> 16 & 0xFFFF);
            if( localized.combine == eCombine.KOREA && iEnchant > 0 )
            {
                GUI.Label(new Rect(rectIcon.x + 28 + 8, rectIcon.y + 28 + 8, 26, 26), "", "combi");
            }

            if( localized.korEnchant == eKorEnchant.KOREAN
                && ( mClickItem.iOpt & 0xFFFF ) > 1 )
            {
                // The stored level is one above the shown one, so a lower half of 3 shows "+2";
                // values 0 and 1 show nothing.
                int nEnchLevel = ( mClickItem.iOpt & 0xFFFF );
                --nEnchLevel;
                
                GUI.Label( new Rect( rectIcon.x + 1, rectIcon.y + 51, 25, 12 ), "+" + nEnchLevel.ToString(), ( GUIStyle )( "enchantlevel" ) );
            }
        }

        DyeManager.DrawBadgeForItem(rectIcon, mClickItem);

        string sName = info.Name;
        // iTimeLimit is read as seconds since the Unix epoch in UTC, shifted to local time and
        // appended under the name. Chests and vehicles do not get this line.
        if (mClickItem.iTimeLimit > 0 && mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Chest)
        {
            System.DateTime dtTemp;
            System.DateTime date = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            date = date.AddSeconds(mClickItem.iTimeLimit);
            dtTemp = date.ToLocalTime();

			if ( mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle ) // a vehicle needs no time left in its name
			{
				sName = sName + "\n" + dtTemp.ToString();
			}
        }
        GUI.Label(rectName, sName);

        // Buyback popups print iOpt over the icon.
        if (popupType == (int)PopupControll.sPopupType.EPOPUP_BUYBACK)
        {
            GUI.Label(new Rect(rectIcon.left + 5, rectIcon.top + 5, 62, 62), mClickItem.iOpt.ToString());
        }

        GUI.color = new Color(1f, 1f, 0f);
        GUI.Label(rectLevel, TextManager.GetStr("Level") + " " + info.iLevel.ToString());
        GUI.color = new Color(1f, 1f, 1f);
        // Optional combination info is shown right of the level: a 40 px texture and a label 42 px
        // further right.
        Rect combiRect = new Rect(rectLevel.x + 85, rectLevel.y - 3, 200, 50);
        if (info.CombiRealItemTex != null)
        {
            GUI.DrawTexture(new Rect(combiRect.x, combiRect.y, 40, 40), info.CombiRealItemTex);
        }
        if (info.CombiRealItemStr != null)
        {
            GUI.Label(new Rect(combiRect.x + 42, combiRect.y, 100, combiRect.height), info.CombiRealItemStr);
        }

        GUI.Label(rectComment, info.Description, leftLabel);

        // Each non-zero stat is drawn in its ValueColor tint inside the label rect that
        // LayoutStatColumns gave it. Zero stats are skipped, matching their offscreen rects.
        if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
            if (info.iPointRat != 0)
            {
                GUI.color = colorAcc;
                GUI.Label(rectOneLabel,  info.iPointRat.ToString(),  lab);
            }
            if (info.iGroupRat != 0)
            {
                GUI.color = colorPow;
                GUI.Label(rectGroupLabel, info.iGroupRat.ToString(), lab);
            }
            if (info.iDefenseRat != 0)
            {
                GUI.color = colorDef;
                GUI.Label(rectDefenseLabel, info.iDefenseRat.ToString(), lab);
            }
            if (info.iHealthRat != 0)
            {
                GUI.color = colorHealth;
                GUI.Label(rectHealthLabel, info.iHealthRat.ToString(), lab);
            }
            GUI.color = colorW;
        }
        else if (mClickItem.iTimeLimit > 0 && mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Chest)
        {
            // Only vehicles with a time limit reach this branch, because non-vehicles take the
            // stat branch above.
            GUI.Label(rectRent, TextManager.GetStr("RENTAL PERIOD"));

            //	시간라벨
            System.DateTime date = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Same epoch conversion as the name line; the branch below decides whether the value
            // is a date or a length.
            date = date.AddSeconds(mClickItem.iTimeLimit);

            string showTime = "";
            string showTimeExtra = null;

            // A vehicle for sale treats iTimeLimit as a rental length. Subtracting the epoch gives
            // it back in seconds, so 90061 shows "1 DAYS 1 HOURS 1 MINUTES 1 SECONDS". Zero parts
            // are left out.
            if (mInout == eInout.eOut && popupType == (int)PopupControll.sPopupType.EPOPUP_SHOP)
            {
                System.DateTime timeTemp1 = date;
                System.DateTime timeTemp2 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                TimeSpan span2 = timeTemp1 - timeTemp2;

                if (span2.Days > 0)
                {
                    showTime = span2.Days.ToString() + TextManager.GetStr(" DAYS ");
                }
                if (span2.Hours > 0)
                {
                    showTime = showTime + span2.Hours.ToString() + TextManager.GetStr(" HOURS ");
                }
                if (span2.Minutes > 0)
                {
                    showTime = showTime + span2.Minutes.ToString() + TextManager.GetStr(" MINUTES ");
                }
                if (span2.Seconds > 0)
                {
                    showTime = showTime + span2.Seconds.ToString() + TextManager.GetStr(" SECONDS");
                }
                showTime += TextManager.GetStr("\nFrom time of purchase");
            }
            else
            {
                // An owned vehicle shows its expiry as a local date line and a second line with
                // the 12-hour time, AM or PM, and the time zone name.
                System.DateTime localTime = date.ToLocalTime();
                showTime = "Expires " + localTime.ToString("MMMM d, yyyy");
                showTimeExtra = " At " + localTime.ToString("hh:mm tt ") + TimeZoneName(localTime);
            }

            // With two lines, each is drawn 10 px above or below rectTimeLabel's y; a single line
            // uses the rect as is.
            if (showTimeExtra != null)
            {
	            GUIStyle label = new GUIStyle(GUI.skin.GetStyle("ybiglabel"));
                Rect left = rectTimeLabel;
                left.y -= 10;
                GUI.Label(left, showTime, label);
                left = rectTimeLabel;
                left.y += 10;
                GUI.Label(left, showTimeExtra, label);
            }
            else
            {
	            GUIStyle label = new GUIStyle(GUI.skin.GetStyle("ybiglabel"));
                GUI.Label(rectTimeLabel, showTime, label);
            }
        }
        GUI.Label(rectInfo, TextManager.GetStr("INFO"));
        GUI.color = new Color(0.78f, 1.0f, 1.0f);
        GUI.Label(rectType, TextManager.GetStr("Type"), rightLabel);
        // The second info row reads Range for normal items and Speed for vehicles. Vehicles take
        // its value from the vehicle table's run speed, shown as "<n> Class".
        if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
            GUI.Label(rectRate, TextManager.GetStr("Range"), rightLabel);
        }
        else
        {
            GUI.Label(rectRate, TextManager.GetStr("Speed"), rightLabel);
        }
        GUI.Label(rectRarity, TextManager.GetStr("Rarity"), rightLabel);
        GUI.Label(rectTrade, TextManager.GetStr("Trade Availability"), rightLabel);

        GUI.color = Color.white;
        GUI.Label(rectTypeVal, info.TypeName, centerLabel);
        if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
            ItemElement item = (ItemElement)TableContainer.GetTableData((int)TableContainer.TableObject.VehicleItemTable, (int)EquipmentItemTableScript.Type.Data, info.iID);
            GUI.Label(rectRateVal, item.m_iUp_runSpeed.ToString() + " Class", centerLabel);
        }
        else if (info.RateOfFire == TextManager.GetStr("N/A"))
        {
            // A rate shown as the localized "N/A" is drawn blue; GUI.color is reset to white
            // after.
            GUI.color = Color.blue;
            GUI.Label(rectRateVal, info.RateOfFire, centerLabel);
            GUI.color = Color.white;
        }
        else
        {
            GUI.Label(rectRateVal, info.RateOfFire, centerLabel);
        }

        GUI.Label(rectRarityVal, info.Rarity, centerLabel);
        // Trade availability is red when it equals the localized "Not tradable" text, otherwise
        // green.
        if (info.Trade == TextManager.GetStr("Not tradable"))
        {
            GUI.color = Color.red;
            GUI.Label(rectTradeVal, info.Trade, centerLabel);
            GUI.color = Color.white;
        }
        else
        {
            GUI.color = Color.green;
            GUI.Label(rectTradeVal, info.Trade, centerLabel);
            GUI.color = Color.white;
        }

        if (popupType == (int)PopupControll.sPopupType.EPOPUP_SHOP)
        {
            if (mInout == eInout.eOut)
            {
                // For sale, a barter entry for the current vendor NPC replaces the plain Taros
                // price.
                BarterElement barter = CustomXDT.Tables.BarterTable.GetBarter(
                    CustomXDT.Tables.BarterTable.CurrentVendorNpc,
                    (int)mClickItem.ItemType,
                    (int)mClickItem.iID);

                if (barter != null)
                {
                    DrawBarterPopupCost(barter);
                }
                else
                {
                    // The price is drawn in the money row and the Taros icon placed right of the
                    // text's midpoint. With rectMoney at x 3, width 303 and a text width of 40,
                    // the icon lands at 3 + (int)(151.5 + 20) + 5 = 179.
                    GUIStyle styleMoney = moneyLabel;
                    float fMaxWidth, fMinWidth;

                    styleMoney.CalcMinMaxWidth(new GUIContent(info.iItemPrice.ToString()), out fMinWidth, out fMaxWidth);
                    GUI.Label(rectMoney, info.iItemPrice.ToString(), styleMoney);
                    GUI.DrawTexture(new Rect(rectMoney.x + (int)(rectMoney.width / 2 + (int)fMaxWidth / 2) + 5, rectMoney.y - 5, 32, 32), script.TarosIcon);

                    // The "price:" and "taros" captions sit 20 px and 205 px into the money row,
                    // at its y.
                    rectPrice.x = 20 + rectMoney.x;
                    rectTaros.x = 205 + rectMoney.x;
                    float iTemp = rectMoney.y;
                    rectPrice.y = iTemp;
                    rectTaros.y = iTemp;

                    GUI.color = new Color(0f, 0.22f, 0.44f);
                    GUI.Label(rectPrice, TextManager.GetStr("price:"));
                    GUI.Label(rectTaros, TextManager.GetStr("taros"));
                    GUI.color = Color.white;
                }

                // Weekly limit warning — shown only for capped items.
                if (WeeklyLimitManager.HasLimit((int)mClickItem.ItemType, mClickItem.iID))
                {
                    // Items with a weekly cap show their limit text one row (26 px) below the
                    // price, tinted by WeeklyLimitManager.
                    GUI.color = WeeklyLimitManager.GetColor((int)mClickItem.ItemType, mClickItem.iID);
                    GUI.Label(new Rect(rectMoney.x - 30f, rectMoney.y + 26f, 300, 24),
                        WeeklyLimitManager.GetLabel((int)mClickItem.ItemType, mClickItem.iID), moneyLabel);
                    GUI.color = Color.white;
                }
            }
            else if (mInout == eInout.eIn)
            {
                if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
                {
                    // On the inventory side, second popups show the item's buy price and first
                    // popups show its sell price.
                    if (bSecondPopup)
                    {
                        GUIStyle styleMoney = moneyLabel;
                        float fMaxWidth, fMinWidth;

                        styleMoney.CalcMinMaxWidth(new GUIContent(info.iItemPrice.ToString()), out fMinWidth, out fMaxWidth);
                        GUI.Label(rectMoney, info.iItemPrice.ToString(), styleMoney);
                        GUI.DrawTexture(new Rect(rectMoney.x + (int)(rectMoney.width / 2 + (int)fMaxWidth / 2) + 5, rectMoney.y - 5, 32, 32), script.TarosIcon);

                        rectPrice.x = 20 + rectMoney.x;
                        rectTaros.x = 205 + rectMoney.x;
                        float iTemp = rectMoney.y;
                        rectPrice.y = iTemp;
                        rectTaros.y = iTemp;

                        GUI.color = new Color(0f, 0.22f, 0.44f);
                        GUI.Label(rectPrice, TextManager.GetStr("price:"));
                        GUI.Label(rectTaros, TextManager.GetStr("taros"));
                        GUI.color = Color.white;
                    }
                    else
                    {
                        GUIStyle styleMoney = moneyLabel;
                        float fMaxWidth, fMinWidth;

                        styleMoney.CalcMinMaxWidth(new GUIContent(info.iItemSelePrice.ToString()), out fMinWidth, out fMaxWidth);
                        GUI.Label(rectMoney, info.iItemSelePrice.ToString(), styleMoney);
                        GUI.DrawTexture(new Rect(rectMoney.x + (int)(rectMoney.width / 2 + (int)fMaxWidth / 2) + 5, rectMoney.y - 5, 32, 32), script.TarosIcon);

                        rectPrice.x = 20 + rectMoney.x;
                        rectTaros.x = 205 + rectMoney.x;
                        float iTemp = rectMoney.y;
                        rectPrice.y = iTemp;
                        rectTaros.y = iTemp;

                        GUI.color = new Color(0f, 0.22f, 0.44f);
                        GUI.Label(rectPrice, TextManager.GetStr("price:"));
                        GUI.Label(rectTaros, TextManager.GetStr("taros"));
                        GUI.color = Color.white;
                    }
                }
            }
        }

        else if (popupType == (int)PopupControll.sPopupType.EPOPUP_INVENTORY_TRADE_MG)
        {
            // Trade popups draw the price once here and, for outside non-vehicle items, again with
            // the icon 2 px lower. Inside items reuse this style and width for their label and
            // icon.
            GUIStyle styleMoney = moneyLabel;
            float fMaxWidth, fMinWidth;

            styleMoney.CalcMinMaxWidth(new GUIContent(info.iItemPrice.ToString()), out fMinWidth, out fMaxWidth);
            GUI.Label(rectMoney, info.iItemPrice.ToString(), styleMoney);
            GUI.DrawTexture(new Rect(rectMoney.x + (int)(rectMoney.width / 2 + (int)fMaxWidth / 2) + 5, rectMoney.y - 5, 32, 32), script.TarosIcon);

            if (mInout == eInout.eOut)
            {
                if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
                {
                    {
                        Logger.Log("mClickItem.ItemType != (int)eItemType.eItemType_Vehicle");
                        GUIStyle styleMoney2 = moneyLabel;
                        float fMaxWidth2, fMinWidth2;

                        styleMoney2.CalcMinMaxWidth(new GUIContent(info.iItemPrice.ToString()), out fMinWidth2, out fMaxWidth2);
                        GUI.Label(rectMoney, info.iItemPrice.ToString(), styleMoney2);
                        GUI.DrawTexture(new Rect(rectMoney.x + (int)(rectMoney.width / 2 + (int)fMaxWidth2 / 2) + 5, rectMoney.y + 2, 32, 32), script.TarosIcon);

                        rectPrice.x = 20 + rectMoney.x;
                        rectTaros.x = 205 + rectMoney.x;
                        float iTemp = rectMoney.y;
                        rectPrice.y = iTemp;
                        rectTaros.y = iTemp;

                        GUI.color = new Color(0f, 0.22f, 0.44f);
                        GUI.Label(rectPrice, TextManager.GetStr("price:"));
                        GUI.Label(rectTaros, TextManager.GetStr("taros"));
                        GUI.color = Color.white;
                    }
                }
            }
            else if (mInout == eInout.eIn)
            {
                GUI.Label(rectMoney, info.iItemPrice.ToString(), styleMoney);
                GUI.DrawTexture(new Rect(rectMoney.x + (int)(rectMoney.width / 2 + (int)fMaxWidth / 2) + 5, rectMoney.y - 5, 32, 32), script.TarosIcon);
                rectPrice.x = 20 + rectMoney.x;
                rectTaros.x = 205 + rectMoney.x;
                float iTemp = rectMoney.y;
                rectPrice.y = iTemp;
                rectTaros.y = iTemp;

                GUI.color = new Color(0f, 0.22f, 0.44f);
                GUI.Label(rectPrice, TextManager.GetStr("price:"));
                GUI.Label(rectTaros, TextManager.GetStr("taros"));
                GUI.color = Color.white;
            }
        }
        else if (bSecondPopup && mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
            // Second popups outside the shop and trade contexts also show the buy price, except
            // for vehicles.
            GUIStyle styleMoney = moneyLabel;
            float fMaxWidth, fMinWidth;
            styleMoney.CalcMinMaxWidth(new GUIContent(info.iItemPrice.ToString()), out fMinWidth, out fMaxWidth);
            GUI.Label(rectMoney, info.iItemPrice.ToString(), styleMoney);
            GUI.DrawTexture(new Rect(rectMoney.x + (int)(rectMoney.width / 2 + (int)fMaxWidth / 2) + 5, rectMoney.y - 5, 32, 32), script.TarosIcon);

            rectPrice.x = 20 + rectMoney.x;
            rectTaros.x = 205 + rectMoney.x;
            float iTemp = rectMoney.y;
            rectPrice.y = iTemp;
            rectTaros.y = iTemp;

            GUI.color = new Color(0f, 0.22f, 0.44f);
            GUI.Label(rectPrice, TextManager.GetStr("price:"));
            GUI.Label(rectTaros, TextManager.GetStr("taros"));
            GUI.color = Color.white;
        }

        // Buttons are drawn last, inside both groups, so their rects are relative to the panel and
        // their early returns still reach the EndGroup calls.
        UpdateBut();
        GUI.EndGroup();
        GUI.EndGroup();
        // The collection button sits 2 px below the window's bottom edge and spans its full width.
        DrawCollectionRegisterButton(new Rect(rectWindow.x, rectWindow.y + rectWindow.height + 2f, rectWindow.width, 26f));
        // The window rect is reassigned from ApplyBottomBump on every pass; the tag, try-on shift
        // and button positions all follow this value.
        rectWindow = ApplyBottomBump(rectWindow);
        GUI.skin = saveSkin;
    }

	// ---- equip-info native chrome helpers ----
	// Build a GUIStyle whose background is the given texture. The textures
	// are loaded lazily on first popup and cached for later popups.
	static GUIStyle MakeTexStyle( Texture2D tex )
	{
		GUIStyle s = new GUIStyle();
		s.normal.background = tex;
		return s;
	}

	/// <summary>
	/// Loads each stat texture only while its field is still null, so a failed load is tried again
	/// on the next call. A style is built only for a texture that loaded, and a missing style
	/// leaves DrawPopup on its fallback.
	/// </summary>
	internal static void EnsureEquipInfoTextures()
	{
		if ( equipInfoBg == null )
		{
			equipInfoBg = AssetLoader.LoadCustom( "FFRGui/Common/equipiteminfo_bg.png", typeof( Texture2D ), true, true ) as Texture2D;
			if ( equipInfoBg != null ) equipInfoBgStyle = MakeTexStyle( equipInfoBg );
		}
		if ( equipIconPoint == null )
		{
			equipIconPoint = AssetLoader.LoadCustom( "FFRGui/Common/equipiteminfo_pointdamage.png", typeof( Texture2D ), true, true ) as Texture2D;
			if ( equipIconPoint != null ) equipIconPointStyle = MakeTexStyle( equipIconPoint );
		}
		if ( equipIconGroup == null )
		{
			equipIconGroup = AssetLoader.LoadCustom( "FFRGui/Common/equipiteminfo_groupdamage.png", typeof( Texture2D ), true, true ) as Texture2D;
			if ( equipIconGroup != null ) equipIconGroupStyle = MakeTexStyle( equipIconGroup );
		}
		if ( equipIconDef == null )
		{
			equipIconDef = AssetLoader.LoadCustom( "FFRGui/Common/equipiteminfo_defense.png", typeof( Texture2D ), true, true ) as Texture2D;
			if ( equipIconDef != null ) equipIconDefStyle = MakeTexStyle( equipIconDef );
		}
		if ( equipIconHealth == null )
		{
			equipIconHealth = AssetLoader.LoadCustom( "FFRGui/Common/equipiteminfo_health.png", typeof( Texture2D ), true, true ) as Texture2D;
			if ( equipIconHealth != null ) equipIconHealthStyle = MakeTexStyle( equipIconHealth );
		}
	}

	// Draw a native stat icon at the texture's own pixel size, centered
	// within the anchor rect.
	internal static void DrawEquipIcon( GUIStyle style, Rect anchor )
	{
		// A missing style or background draws nothing, so a stat whose texture failed to load
		// simply has no icon.
		if ( style == null || style.normal.background == null ) return;
		Texture2D t = style.normal.background;
		// center within the anchor
		float cx = anchor.x + anchor.width * 0.5f;
		// The icon keeps the texture's own pixel size, centered in the anchor. A 40 by 40 texture
		// in a 52 px anchor at (90, 176) is drawn at (96, 182).
		float cy = anchor.y + anchor.height * 0.5f;
		Rect iconRect = new Rect( cx - t.width * 0.5f, cy - t.height * 0.5f, t.width, t.height );
		GUI.Label( iconRect, GUIContent.none, style );
	}

	// Lay out present stat columns 78 px apart around x=155: one stat centers
	// on 155, two at 116/194, three at 77/155/233, four at 38/116/194/272.
	// Returned rects are per-slot in the original four-column order; stats
	// that are zero get an offscreen rect.
	internal static void LayoutStatColumns( int[] vals, float iconY, float labelY, out Rect[] iconRects, out Rect[] labelRects )
	{
		// Both arrays always have four entries in stat order, so callers can index them by stat
		// whatever the count of present stats.
		iconRects  = new Rect[4];
		labelRects = new Rect[4];
		// Zero stats get a 1 px rect far off the panel, so anything drawn there stays out of view.
		Rect offscreen = new Rect( -2000f, -2000f, 1f, 1f );
		int n = 0;
		// Counts the non-zero stats; their number sets the width of the centered row.
		for ( int i = 0; i < 4; ++i ) if ( vals[i] != 0 ) ++n;
		if ( n == 0 )
		{
			for ( int i = 0; i < 4; ++i ) { iconRects[i] = offscreen; labelRects[i] = offscreen; }
			return;
		}
		const float centerX = 155f;
		const float colSpace = 78f;
		// Example with values {5, 0, 3, 0}: n is 2 and startX is 155 - 39 = 116. Stat 0 centers at
		// 116, with its icon at x 90 and label at x 82. Stat 2 centers at 194, with its icon at x
		// 168 and label at x 160.
		float startX = centerX - colSpace * ( n - 1 ) * 0.5f;
		// slot counts only the present stats, so gaps left by zero stats do not leave holes in the
		// row.
		int slot = 0;
		for ( int i = 0; i < 4; ++i )
		{
			if ( vals[i] == 0 )
			{
				iconRects[i]  = offscreen;
				labelRects[i] = offscreen;
				continue;
			}
			float cx = startX + slot * colSpace;
			// The 52 px icon is centered on cx with 26 px each side, and the 68 px label with 34
			// px each side.
			iconRects[i]  = new Rect( cx - 26f, iconY, 52f, 52f );
			labelRects[i] = new Rect( cx - 34f, labelY, 68f, 20f );
			++slot;
		}
	}
}
