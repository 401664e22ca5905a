/*
 * Shows a popup with details of one equipped inventory item, with a close button and, in most
 * modes, an unequip button. ShowPopup must run first: it takes the item and the inventory manager
 * from its arguments, loads styles from that manager's skin, builds the display info, picks stat
 * colors and places the window. DrawPopup then runs on every GUI pass and reads that shared state.
 * It draws the stat panel, the icon with its overlays, the name, level and description, the stat
 * numbers or a vehicle's rental expiry, and an info table, then calls UpdateBut. An unequip click
 * goes through SendEquip, which asks the UI for a free slot and then sends an item-use event.
 */
using UnityEngine;

using System;





public class UnequipPopup : BagicPopup 
{
    /// <summary>
    /// Window rectangle in screen space; ShowPopup replaces this default, and DrawPopup updates it
    /// each frame through ApplyBottomBump.
    /// </summary>
    public Rect   rectWindow   = new Rect( 0, 0, 310, 448 );
    /// <summary>
    /// Inner group 13 pixels below the window top; the icon, texts, table and buttons are laid out
    /// relative to it.
    /// </summary>
    public Rect   rect         = new Rect( 0, 13, 310, 435);
    /// <summary>
    /// Background of the stat columns, drawn in the outer window group rather than in the inner
    /// group.
    /// </summary>
    public Rect   rectEquipInfo = new Rect( 2, 170, 305, 84);
    public GUISkin skin;
    public Rect rectIcon;
    public Rect rectName;
    public Rect rectLevel;
    public Rect rectComment;
    public Rect rectClose;
    public Rect rectStatus;

    public Rect rectAccuracy;
    public Rect rectPower;
    public Rect rectDefense;
    public Rect rectDodge;
    public Rect rectAccuracyVal;
    public Rect rectPowerVal;
    public Rect rectDefenseVal;
    public Rect rectDodgeVal;
    public Rect rectOneLabel;
    public Rect rectGroupLabel;
    public Rect rectDefenseLabel;
    public Rect rectHealthLabel;

    public Rect rectIconPoint;
    public Rect rectIconGroup;
    public Rect rectIconDef;
    public Rect rectIconHealth;

    public Rect rectTimeLabel;

    public Rect rectInfo;
    public Rect rectType;
    public Rect rectRate;
    public Rect rectRarity;
    public Rect rectTrade;
    public Rect rectTypeVal;
    public Rect rectRateVal;
    public Rect rectRarityVal;
    public Rect rectTradeVal;
    public Rect rectTrashBut;
    public Rect rectUnEquipBut;

    public Color colorGreen = new Color( 0.0f, 1.0f, 0f );
    public Color colorRed   = new Color( 0.9f, 0.2f, 0f );
    public Color colorW     = new Color( 1.0f, 1.0f, 1f );

    /// <summary>
    /// Per-stat text colors that ValueColor sets from the sign of each rating and DrawPopup uses
    /// for the stat numbers.
    /// </summary>
    Color colorAcc = new Color();
    Color colorPow = new Color();
    Color colorDef = new Color();
    Color colorDod = new Color();
    Color colorHealth = new Color();

    public GUIStyle window;
    public GUIStyle equipinfo;

    /// <summary>
    /// Display data built once in ShowPopup from the item's type, id and option value, then read on
    /// every draw.
    /// </summary>
    cnItemDisplayInfo info;

    GUIStyle close;
    GUIStyle Trash;

    GUIStyle centerLabel;
    GUIStyle rightLabel;
    GUIStyle leftLabel;

    /// <summary>
    /// Slot frame drawn instead of the rarity frame when the inventory manager reports the item
    /// cannot be equipped.
    /// </summary>
    GUIStyle redBox;

    InventoryManagerScript script;
    public Rect rectRent;

    /// <summary>
    /// Resets every stat color to white, then makes each rating green when positive and red when
    /// negative. For example, an iPointRat of 5 gives a green accuracy color, -3 gives red, and 0
    /// leaves it white.
    /// </summary>
    void ValueColor()
    {
        colorAcc = colorPow = colorDef = colorDod = colorHealth = colorW;

        if ( (int)mClickItem.ItemType >= 0 || (int)mClickItem.ItemType <= 3)
        {
            // Builds a separate display-info object with the same arguments that ShowPopup uses
            // for info, so the colors match the numbers drawn later.
            cnItemDisplayInfo tmpInfo = new cnItemDisplayInfo();
            tmpInfo.SetData((int)mClickItem.ItemType, mClickItem.iID, mClickItem.iOpt);
            if (tmpInfo.iPointRat > 0) {
                colorAcc = colorGreen;
            }
            else if (tmpInfo.iPointRat < 0) {
                colorAcc = colorRed;
            }

            if (tmpInfo.iGroupRat > 0) {
                colorPow = colorGreen;
            }
            else if (tmpInfo.iGroupRat < 0) {
                colorPow = colorRed;
            }

            if (tmpInfo.iHealthRat > 0) {
                colorHealth = colorGreen;
            }
            else if (tmpInfo.iHealthRat < 0) {
                colorHealth = colorRed;
            }

            if (tmpInfo.iDefenseRat > 0) {
                colorDef = colorGreen;
            }
            else if (tmpInfo.iDefenseRat < 0) {
                colorDef = colorRed;
            }
         }
    }


    /// <summary>
    /// arrO[0] must be a PlayerInventoryItem and arrO[2] an InventoryManagerScript. A different
    /// type makes the casts throw, and fewer than three entries throws an index error.
    /// </summary>
    public void ShowPopup( int iUiMode, int iPopupType, eInout inout, Rect Pos, int iDepth, params object[] arrO )
    {        
        SoundUtil.Playsound("Open_Screen" );
        // The manager is read first because the skin and the red slot frame both come from it.
        script = (InventoryManagerScript)arrO[2];
        skin = script.FFGuiSkin;
        mInout      = inout;
        redBox = script.redItemBox;

        window = skin.GetStyle("unequipdlg" );
        equipinfo = skin.GetStyle("equipinfo");
        close  = skin.GetStyle("closebut" );
        Trash  = skin.GetStyle("trashbut" );



        rightLabel = skin.GetStyle("rightLabel");
        centerLabel = skin.GetStyle("centerLabel");
        leftLabel = skin.GetStyle("leftLabel");

        mClickItem  = (Models.PlayerInventoryItem)arrO[0];
        uiMode      = iUiMode;
        popupType   = iPopupType;
        depth       = iDepth;

        info = new cnItemDisplayInfo();
        info.SetData((int)mClickItem.ItemType, mClickItem.iID, mClickItem.iOpt);

        // Needs mClickItem, which is assigned above, so it must stay after that assignment.
        ValueColor();
        // A Pos.x of -1 asks for default placement. iW and iH centre the manager's design area on
        // a larger screen and stay 0 on a smaller one. For example, a screen 200 pixels wider than
        // iWidth gives iW = 100, so the window x becomes 295.
        if ( Pos.x == -1.0f )
        {
            int iW = 0, iH = 0;
            if ( Screen.width > InventoryManagerScript.iWidth   ) iW = (Screen.width  - InventoryManagerScript.iWidth ) / 2;
            if ( Screen.height > InventoryManagerScript.iHeight ) iH = (Screen.height - InventoryManagerScript.iHeight) / 2;

            // Popup type 8 uses its own position, and UpdateBut also hides the unequip button for
            // this type.
            if (popupType == 8)
            {
                rectWindow = new Rect(610 + iW, 60 + iH, 310, 448);
            }
            else
            {
                rectWindow = new Rect(195 + iW, 75 + iH, 310, 448);
            }            
        }
        else
        {
            rectWindow  = new Rect( Pos.x  , Pos.y , 310, 448 );
        }

        // Positions from here down are relative to the inner group rect, not to the screen.
        rectIcon     = new Rect(  16, 16, 64,   64 );
        rectName     = new Rect(  82, 16, 170,  40 );
        rectLevel    = new Rect(  82, 50, 170,  20 );
        rectComment  = new Rect(  12, 95, 280,  40 );
        rectClose    = new Rect( 277,  0, 32,   32 );

        

        rectStatus = new Rect(  5, 140, 200, 20 );

        rectAccuracy = new Rect(  8, 160, 130, 20 );
        rectPower    = new Rect(  8, 180, 130, 20 );
        rectDefense  = new Rect(  8, 200, 130, 20 );
        rectDodge    = new Rect(  8, 220, 130, 20 );
        rectAccuracyVal = new Rect(  150, 160, 130, 20 );
        rectPowerVal    = new Rect(  150, 180, 130, 20 );
        rectDefenseVal  = new Rect(  150, 200, 130, 20 );
        rectDodgeVal    = new Rect(  150, 220, 130, 20 );

        // Base rectangle for the two lines of vehicle rental expiry, which DrawPopup shifts 10
        // pixels up and down.
        rectTimeLabel = new Rect(5, 150, 300, 100);
        rectRent = new Rect( 10, 138, 200, 20 );
        rectInfo        = new Rect(  10, 238, 200, 20 );
        rectType        = new Rect(  8, 256, 130, 20 );
        rectRate        = new Rect(  8, 276, 130, 20 );
        rectRarity     = new Rect(  8, 296, 130, 20 );
        rectTrade     = new Rect(  8, 316, 130, 20 );
        rectTypeVal     = new Rect(150, 260, 130, 20 );
        rectRateVal     = new Rect(150, 280, 130, 20 );
        rectRarityVal   = new Rect(150, 300, 130, 20 );
        rectTradeVal    = new Rect(150, 320, 130, 20 );

        // Starting stat column positions; every non-vehicle draw replaces them with the layout
        // from EquipPopup.LayoutStatColumns.
        rectOneLabel = new Rect(16, 219, 68, 20);
        rectGroupLabel = new Rect(84, 219, 68, 20);
        rectDefenseLabel = new Rect(152, 219, 68, 20);
        rectHealthLabel = new Rect(220, 219, 68, 20);

        rectIconPoint = new Rect(24, 190, 52, 52);
        rectIconGroup = new Rect(92, 190, 52, 52);
        rectIconDef = new Rect(160, 190, 52, 52);
        rectIconHealth = new Rect(228, 190, 52, 52);

        rectTrashBut  = new Rect(  10, 375,  32,  32 );
        rectUnEquipBut  = new Rect(  160, 380,  130,  28 );
            
        // Started with the final window rectangle; DrawPopup later passes it through
        // ApplyBottomBump each frame.
        StartBump(rectWindow);
    }

  
    /// <summary>
    /// When equipping, the target window is the item type, replaced by 8 for vehicles, and by 7
    /// whenever iEquipOpt is positive, which wins over both. When unequipping, the item is moved
    /// only if a free slot is found. In this popup, only the unequip path is called.
    /// </summary>
    void SendEquip(bool bEquip, int iEquipOpt)
    {
        if ( bEquip)
        {
            int iTargetWindow = (int)mClickItem.ItemType;
            if (mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
            {
                iTargetWindow = 8;
            }
            if (iEquipOpt > 0)
            {
                iTargetWindow = 7;
            }

            CnEvent e = new CnEvent( CnEvent.E_TYPE.ITEM, CnEvent.E_DETAIL.ITEM_USE, 1 );
            CnEvent.SendEvent( e, 1, mClickItem.SlotID, 0, iTargetWindow, mClickItem );
        }
        else
        {
            CnEvent e = new CnEvent( CnEvent.E_TYPE.UI, CnEvent.E_DETAIL.UI_FIND_SLOT, 6 );
            CnEvent.SendEvent( e, 1, 0  );

            // The slot is read from e[0] right after SendEvent, so the find-slot answer is
            // expected to be in the event by then. A value below zero means no slot and sends
            // nothing.
            int iSlot = (int)e[0];
            if ( iSlot > -1 )
            {
                e = new CnEvent( CnEvent.E_TYPE.ITEM, CnEvent.E_DETAIL.ITEM_USE, 1 );
                CnEvent.SendEvent( e, 0, mClickItem.SlotID, 1, iSlot, mClickItem );
            }
        }
    }


    /// <summary>
    /// Runs inside the inner group, so the button rectangles are relative to it. Both buttons hide
    /// the popup once their action is done.
    /// </summary>
    void UpdateBut()
    {
        if (GUI.Button(rectClose, "", close))
        {
            PopupControll.HidePopup(this );
            SoundUtil.ButtonSound();
        }

        if (popupType != 8)
        {
            if (GUI.Button(rectUnEquipBut, TextManager.GetStr("UNEQUIP")))
            {
                SendEquip(false, 0);
                PopupControll.HidePopup(this );
                SoundUtil.ButtonSound();
            }
        }
    }


    /// <summary>
    /// The UI scale is set and the skin swapped at the start, and the old skin is restored at the
    /// end. Two groups are nested: the window and the inner rect.
    /// </summary>
    public override void DrawPopup()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        GUISkin oldSkin = GUI.skin;
        GUI.skin = skin;

        // A fresh copy of the skin's label style is made on every draw, so changing its alignment
        // leaves the shared label style untouched.
        GUIStyle rightNumberLabel = new GUIStyle(GUI.skin.GetStyle("label"));
        rightNumberLabel.alignment = TextAnchor.MiddleCenter;

        GUI.depth = depth;
        GUI.BeginGroup(rectWindow, window);

        Color oldColor = GUI.color;

        // The black "Equipped" header at the window top appears only when the item's isOtherItem
        // flag is false.
        if (!mClickItem.isOtherItem)
        {
            GUI.color = Color.black;
            GUI.Label(new Rect(10, -2, 100, 20), TextManager.GetStr("Equipped"));
            GUI.color = oldColor;
        }

        // For non-vehicles, the four ratings go to LayoutStatColumns with y 190 for icons and 219
        // for labels. The results are kept in fields so the numbers drawn later line up with the
        // icons. Icons appear only for non-zero ratings, and the plain equipinfo style is used if
        // the shared background style is null.
        if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
	        int[] iPoints = new int[4];
	        iPoints[0] = info.iPointRat;
	        iPoints[1] = info.iGroupRat;
	        iPoints[2] = info.iDefenseRat;
	        iPoints[3] = info.iHealthRat;
	        
	        Rect[] iconRects;
	        Rect[] labelRects;
	        EquipPopup.LayoutStatColumns(iPoints, 190, 219, out iconRects, out labelRects);
	        rectIconPoint = iconRects[0];
	        rectIconGroup = iconRects[1];
	        rectIconDef = iconRects[2];
	        rectIconHealth = iconRects[3];
	        rectOneLabel = labelRects[0];
	        rectGroupLabel = labelRects[1];
	        rectDefenseLabel = labelRects[2];
	        rectHealthLabel = labelRects[3];
	        
	        EquipPopup.EnsureEquipInfoTextures();
	        if (EquipPopup.equipInfoBgStyle != null)
	        {
	            GUI.Label(rectEquipInfo, GUIContent.none, EquipPopup.equipInfoBgStyle);
	            
	            if (iPoints[0] != 0)
	            {
	                EquipPopup.DrawEquipIcon(EquipPopup.equipIconPointStyle, rectIconPoint);
	            }
	            if (iPoints[1] != 0)
	            {
	                EquipPopup.DrawEquipIcon(EquipPopup.equipIconGroupStyle, rectIconGroup);
	            }
	            if (iPoints[2] != 0)
	            {
	                EquipPopup.DrawEquipIcon(EquipPopup.equipIconDefStyle, rectIconDef);
	            }
	            if (iPoints[3] != 0)
	            {
	                EquipPopup.DrawEquipIcon(EquipPopup.equipIconHealthStyle, rectIconHealth);
	            }
	        }
	        else
	        {
	            GUI.Label(rectEquipInfo, "", equipinfo);
	        }
        }

        // Everything up to the matching EndGroup is drawn relative to rect, inside the window
        // group.
        GUI.BeginGroup(rect);
        // For item types up to 6 and for vehicles, the frame shows whether the manager allows
        // equipping. Otherwise, and for allowed items, the frame is the cached style keyed by
        // rarity; for example, iRarity 3 looks up "FFSLOT_3".
        if ( (int)mClickItem.ItemType <= 6 || mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
            if ( script.EnableEquip( (int)mClickItem.ItemType, mClickItem.iID, mClickItem.iOpt  ) == false )
            {
                GUI.Label(rectIcon, "", redBox );
            }
            else
                GUI.Label(rectIcon, "", Cached.GUIStyles[string.Format("FFSLOT_{0}", mClickItem.iRarity)]);
        }
        else
        {
            GUI.Label(rectIcon, "", Cached.GUIStyles[string.Format("FFSLOT_{0}", mClickItem.iRarity)]);
        }

        GUI.DrawTexture(rectIcon, info.Icon);
        MonsterCardManager.DrawMobOverlay(rectIcon, info.iType, info.iID);

        // For types up to 3, iOpt packs a socket option in its high 16 bits and an enchant step in
        // its low 16 bits. For example, 0x00020004 gives socket 2 and step 4, shown as "+3". A
        // step of 1 or less shows no badge.
        if ((int)mClickItem.ItemType <= 3)
        {
            short iSocketOpt = (short)((mClickItem.iOpt >> 16) & 0xFFFF);

            if (localized.combine == eCombine.ON && iSocketOpt > 0)
            {
                GUI.Label(
                    new Rect(rectIcon.x + 36, rectIcon.y + 36, 26, 26),
                    "", "combi");
            }
            if (localized.korEnchant == eKorEnchant.ON)
            {
                int iEnchantStep = (mClickItem.iOpt & 0xFFFF);

                if (iEnchantStep > 1)
                {
                    iEnchantStep--;
                    GUI.Label(
                        new Rect(rectIcon.x, rectIcon.y + 51, 25, 12),
                        "+" + iEnchantStep, "enchantlevel");
                }
            }
        }
        DyeManager.DrawBadgeForItem(rectIcon, mClickItem);

        string name = info.Name;
        // iTimeLimit is seconds after the Unix epoch. The DateTime has an unspecified kind, so
        // ToLocalTime treats it as UTC. The local time is added as a second line of the name,
        // except for vehicles, which show it in the rental section below.
        if (mClickItem.iTimeLimit > 0 && mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Chest)
        {
            DateTime limitTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            limitTime = limitTime.AddSeconds(mClickItem.iTimeLimit);
            DateTime _dt_ = limitTime.ToLocalTime();
            if ( mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle ) 
                name += "\n" + _dt_.ToString();
        }

        GUI.Label(rectName, name);

        // Item 시간제 표시...

        GUI.color = new Color(1, 1, 0);
        GUI.Label(rectLevel, TextManager.GetStr("Level") + " " + info.iLevel.ToString());
        GUI.color = new Color(1, 1, 1);

        // The combination preview starts 85 pixels right of the level label and 3 pixels above it.
        // The 40-pixel texture is followed by its text at a 42-pixel offset.
        Rect rectCombi = new Rect( rectLevel.x + 85, rectLevel.y - 3, 200, 50 );

        if (info.CombiRealItemTex != null) GUI.DrawTexture(new Rect(rectCombi.x, rectCombi.y , 40, 40), info.CombiRealItemTex);
        if (info.CombiRealItemStr != null) GUI.Label(new Rect(rectCombi.x + 42, rectCombi.y, 100, rectCombi.height), info.CombiRealItemStr);



        GUI.Label(rectComment, info.Description, leftLabel);


        // Non-zero ratings are drawn in the colors chosen by ValueColor, and GUI.color is set back
        // to white afterwards so later labels are not tinted.
        if (mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Vehicle)
        {
            if (info.iPointRat != 0)
            {
                GUI.color = colorAcc;
                GUI.Label(rectOneLabel, info.iPointRat.ToString(), rightNumberLabel);
            }
            if (info.iGroupRat != 0)
            { 
                GUI.color = colorPow;
                GUI.Label(rectGroupLabel, info.iGroupRat.ToString(), rightNumberLabel);
            }
            if (info.iDefenseRat != 0)
            {
                GUI.color = colorDef;
                GUI.Label(rectDefenseLabel, info.iDefenseRat.ToString(), rightNumberLabel);
            }
            if (info.iHealthRat != 0)
            {
                GUI.color = colorHealth;
                GUI.Label(rectHealthLabel, info.iHealthRat.ToString(), rightNumberLabel);
            }

            GUI.color = colorW;
        }
        else
        {
            // The vehicle rental expiry is split into a date line and a time line, each with its
            // own style copy, shifted 10 pixels above and below rectTimeLabel.
            if(mClickItem.iTimeLimit > 0 && mClickItem.ItemType != InventoryManagerScript.sItemType.eItemType_Chest)
            {
		        GUI.Label( rectRent, TextManager.GetStr("RENTAL PERIOD") );
                DateTime limitTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                limitTime = limitTime.AddSeconds(mClickItem.iTimeLimit);
                DateTime _dt_ = limitTime.ToLocalTime();
 

				string time = "Expires " + _dt_.ToString( "MMMM d, yyyy" );
                string gameDateTime = " At " + _dt_.ToString("hh:mm tt ") + TimeZoneName(_dt_);

                Rect timeLabelRect = rectTimeLabel;


				timeLabelRect.y -= 10;
                GUI.Label( timeLabelRect, time, new GUIStyle(GUI.skin.GetStyle("ybiglabel")) );

				timeLabelRect = rectTimeLabel;
				timeLabelRect.y += 10;
				GUI.Label( timeLabelRect, gameDateTime, new GUIStyle(GUI.skin.GetStyle("ybiglabel")) );
            }
        }

        GUI.Label(rectInfo, TextManager.GetStr("INFO"));

        // The row titles are tinted, and the second row reads Speed for vehicles and Range for
        // other items.
        GUI.color = new Color(0.78f, 1, 1);
        GUI.Label(rectType, TextManager.GetStr("Type"), rightLabel);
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
            // Vehicle speed comes from the ItemElement row looked up by info.iID. The cast expects
            // that lookup to return an ItemElement.
            ItemElement itemElement = (ItemElement)TableContainer.GetTableData(26, 0, info.iID);
            GUI.Label(rectRateVal, itemElement.m_iUp_runSpeed.ToString() + " Class", centerLabel);
        }
        else if (info.RateOfFire == TextManager.GetStr("N/A"))
        {
            GUI.color = Color.blue;
            GUI.Label(rectRateVal, info.RateOfFire, centerLabel);
            GUI.color = Color.white;
        }
        else
        {
            GUI.Label(rectRateVal, info.RateOfFire, centerLabel);
        }

        GUI.Label(rectRarityVal, info.Rarity, centerLabel);

        // Trade availability is red when it matches the localized "Not tradable" text and green
        // otherwise, and the color is reset to white after either case.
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
        // The buttons are handled before the inner group closes, so their rectangles stay relative
        // to it.
        UpdateBut();
        GUI.EndGroup();

        GUI.EndGroup();

        // The adjusted rectangle is stored so the next frame draws from the bumped position.
        rectWindow = ApplyBottomBump(rectWindow);

        GUI.skin = oldSkin;
    }
}
