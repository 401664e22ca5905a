/*
 * Collects display values for one item from the item tables into public fields through SetData.
 * The icon is looked up first, and a missing icon ends the call. The item type then picks an
 * equipment table and a localized type label, while chest and general items read their own tables
 * and return early. Equipment takes one of two paths: a combined item, whose original id sits in
 * the upper 16 bits of the option, or a plain table item. Fields a path does not assign keep the
 * values from an earlier call on the same instance.
 */
using UnityEngine;
using Helpers;


public class cnItemDisplayInfo
{
	public Texture	Icon;
	/// <summary>
	/// Item type, id and option as passed to SetData; written only after an icon is found.
	/// </summary>
	public int		iType;
	public int		iID;
	public int		iOpt;
	public int		iAccuracy;
	public int		iDodge;
	public int		iPower;
	public int		iDefence;
	public int		iItemPrice;
	/// <summary>
	/// Sell price from the table's m_iItemSellPrice; 0 for combined items.
	/// </summary>
	public int		iItemSelePrice;
	public int      iLevel;
	public string	Name;
	public int		iSex;
	public int		iTargetMode;	
	/// <summary>
	/// Set only for general items.
	/// </summary>
	public int		iStackNumber;
	/// <summary>
	/// The four rates are table values scaled by the enchant factor in SetData.
	/// </summary>
	public int		iPointRat;
	public int		iGroupRat;
	public int		iDefenseRat;
	public int		iHealthRat;
	public string	Description;
	public string	TypeName;
	/// <summary>
	/// Holds either a rate figure or a localized range label chosen by the weapon's equip type.
	/// </summary>
	public string   RateOfFire;
	public string	Rarity;
	public string	Trade;
	/// <summary>
	/// Icon and name of the item given by iItemID, set only on the combined path when the id is
	/// above 0.
	/// </summary>
	public Texture2D CombiRealItemTex;
	public string   CombiRealItemStr;	
	
	public void	SetData(int iItemType, int iItemID, int iOption)
	{
		// When no icon is found the method returns at once, leaving every other field, iType
		// included, as it was.
		Icon = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(iItemType, iItemID, iOption));
        if (Icon == null)
        {
            return;
        }
		iType	= iItemType;
		iID		= iItemID;
		iOpt	= iOption;
        iLevel = 0;

        // Stays 0 for types no case handles, and the equipment lookup below is then sent with
        // table index 0.
        int iTable = 0;
        switch (iItemType)
        {
            case (int)eITEMTYPE.DTYPE_WEAPON:
                iTable = (int)CnTableIdxDefine.CN_EQUID_WEAPON_TABLE;
                TypeName = TextManager.GetStr("Weapon");
                break;
            case (int)eITEMTYPE.DTYPE_BODY:
                iTable = (int)CnTableIdxDefine.CN_EQUID_BODY_TABLE;
                TypeName = TextManager.GetStr("Body");
                break;
            case (int)eITEMTYPE.DTYPE_LEG:
                iTable = (int)CnTableIdxDefine.CN_EQUID_LEG_TABLE;
                TypeName = TextManager.GetStr("Legs");
                break;
            case (int)eITEMTYPE.DTYPE_SHOES:
                iTable = (int)CnTableIdxDefine.CN_EQUID_SHOES_TABLE;
                TypeName = TextManager.GetStr("Shoes");
                break;
            case (int)eITEMTYPE.DTYPE_HAT:
                iTable = (int)CnTableIdxDefine.CN_EQUID_HAT_TABLE;
                TypeName = TextManager.GetStr("Hat");
                break;
            case (int)eITEMTYPE.DTYPE_GLASS:
                iTable = (int)CnTableIdxDefine.CN_EQUID_GLASS_TABLE;
                TypeName = TextManager.GetStr("Glasses");
                break;
            case (int)eITEMTYPE.DTYPE_BACK:
                iTable = (int)CnTableIdxDefine.CN_EQUID_BACK_TABLE;
                TypeName = TextManager.GetStr("Backpack");
                break;
            case (int)eITEMTYPE.DTYPE_CHESTITEMTABLE:
            {
                // Chest items skip the stat logic: name, description, prices and trade come from
                // the chest table, and TypeName is left untouched.
                CnEvent ev = new CnEvent(1, 0);
                CnEvent.SendEvent(ev, (int)(CnTableIdxDefine.CN_CHEST_ITEM_TABLE));
                ChestItemTableScript pChestIteminfo = (ChestItemTableScript)ev[0];
                ChestItemElement pChestIteminfoItem = pChestIteminfo.m_pItemData[iItemID];
			    
			    // Name and description both come from the string row that the item's m_iItemName
			    // points to.
			    Name = pChestIteminfo.m_pItemStringData[pChestIteminfo.m_pItemData[iItemID].m_iItemName].m_strName;
			    Description = pChestIteminfo.m_pItemStringData[pChestIteminfo.m_pItemData[iItemID].m_iItemName].m_strComment;
			    iItemPrice = pChestIteminfoItem.m_iItemPrice;
			    iItemSelePrice = pChestIteminfoItem.m_iItemSellPrice;
                if (pChestIteminfoItem.m_iTradeAble != 0)
                {
                    Trade = TextManager.GetStr("Tradable");
                }
                else
                {
                    Trade = TextManager.GetStr("Not tradable");
                }
                return;
            }
            case (int)eITEMTYPE.DTYPE_GENERALITEM:
            default:
            // The default case handles only types above DTYPE_BACK; any other type breaks out with
            // iTable still 0.
            if (iItemType > (int)eITEMTYPE.DTYPE_BACK)
            {
                CnEvent ev = new CnEvent(1, 0);
                CnEvent.SendEvent(ev, (int)(CnTableIdxDefine.CN_GENERAL_ITEM_TABLE));
                GeneralItemTableScript pGeneralIteminfo = (GeneralItemTableScript)ev[0];
                GeneralItemElement pGeneralIteminfoItem = pGeneralIteminfo.m_pItemData[iItemID];
			
			    Name = pGeneralIteminfo.m_pItemStringData[pGeneralIteminfo.m_pItemData[iItemID].m_iItemName].m_strName;
			    Description = pGeneralIteminfo.m_pItemStringData[pGeneralIteminfo.m_pItemData[iItemID].m_iItemName].m_strComment;
			    iItemPrice = pGeneralIteminfoItem.m_iItemPrice;
			    iItemSelePrice = pGeneralIteminfoItem.m_iItemSellPrice;
                if (pGeneralIteminfoItem.m_iTradeAble != 0)
                {
                    Trade = TextManager.GetStr("Tradable");
                }
                else
                {
                    Trade = TextManager.GetStr("Not tradable");
                }
                // Stack size is read only here.
                iStackNumber = pGeneralIteminfoItem.m_iStackNumber;
                return;
            }
            break;
            case (int)eITEMTYPE.DTYPE_CAR:
                iTable = (int)CnTableIdxDefine.CN_EQUID_CAR_TABLE;
                TypeName = TextManager.GetStr("Vehicle");
                break;
        }

        // The combined path needs three things: the combine setting on, the type one of the four
        // listed, and nonzero upper 16 bits in the option.
        if (localized.combine == eCombine.ON && (iItemType == (int)eITEMTYPE.DTYPE_WEAPON || iItemType == (int)eITEMTYPE.DTYPE_BODY || iItemType == (int)eITEMTYPE.DTYPE_LEG || iItemType == (int)eITEMTYPE.DTYPE_SHOES) 
            && (iOpt >> 16 & 0xFFFF) > 0)
        {
            // The upper half of the option is the original item id, e.g. option 0x00070003 gives
            // 7.
            short orgiID = (short)((iOpt >> 16 & 0xFFFF));
            CnEvent ev = new CnEvent(1, 0);
		    CnEvent.SendEvent(ev, (int)iTable );
            EquipmentItemTableScript pItemInfoOrgi = (EquipmentItemTableScript)ev[0];
		    // Stats and level come from the iItemID row, while name, description and sex come from
		    // the original row.
		    ItemElement pItemInfo = pItemInfoOrgi.m_pItemData[iItemID];
            ItemElement pItemInfoOrginal = pItemInfoOrgi.m_pItemData[orgiID];

            iAccuracy   = pItemInfo.m_iUp_accuracy;
		    iDodge      = pItemInfo.m_iUp_dodge;
		    iDefence    = pItemInfo.m_iUp_protection;
		    iPower      = pItemInfo.m_iUp_power;
		    iLevel      = pItemInfo.m_iMinReqLev;
            // Enchant scaling uses factor = 1 + (level - 1) / 9, so level 4 gives about 1.333 and
            // turns a base rate of 30 into 40; level 1 gives 1.
            int combineLevelFactor = Helpers.ItemHelper.GetEnchantLevel(iOpt) - 1;
            float combinePercentageFactor = 1.0f + ((float)combineLevelFactor / 9.0f);
            iPointRat    = Mathf.RoundToInt(pItemInfo.m_iPointRat * combinePercentageFactor);
            iGroupRat    = Mathf.RoundToInt(pItemInfo.m_iGroupRat * combinePercentageFactor);
            iDefenseRat  = Mathf.RoundToInt(pItemInfo.m_iDefenseRat * combinePercentageFactor);
            iHealthRat   = Mathf.RoundToInt(pItemInfo.m_iHealthRat * combinePercentageFactor);

			// The " +n" suffix appears only for positive n, e.g. enchant level 4 appends " +3".
			Name = pItemInfoOrgi.m_pItemStringData[pItemInfoOrgi.m_pItemData[orgiID].m_iItemName].m_strName + (combineLevelFactor > 0 ? " +" + combineLevelFactor.ToString() : "");
            iSex = pItemInfoOrginal.m_iReqSex;

            Description = pItemInfoOrgi.m_pItemStringData[pItemInfoOrgi.m_pItemData[orgiID].m_iItemName].m_strComment;

            if (iItemID > 0)
            {
                string sCombiBase = pItemInfoOrgi.m_pItemStringData[pItemInfoOrgi.m_pItemData[iItemID].m_iItemName].m_strName;
                CombiRealItemStr = sCombiBase;
                CombiRealItemTex = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(iItemType, iItemID, 0));
            }
		    // Combined items always show zero prices.
		    iItemPrice = 0;
		    iItemSelePrice = 0;

            if (iItemType == (int)eITEMTYPE.DTYPE_WEAPON)
            {
                // The default text is 1 / (delay × 0.1) with two decimals, e.g. delay 5 gives
                // 2.00; the switch replaces it with a range label for equip types 0 to 11, so only
                // other types keep the number.
                RateOfFire = (1.0f / (pItemInfo.m_iDelayTime * 0.1f)).ToString("0.00");
                switch (pItemInfo.m_iEquipType)
                {
                    case 0: // eTYPE_GUN_NORMAL
                    case 6: // eTYPE_GUN_NORMAL_ACCURACY
                        RateOfFire = TextManager.GetStr("Short");
                        break;
                    case 1: // eTYPE_GUN_NORMAL_FASTATACK
                        RateOfFire = TextManager.GetStr("Short") + " (+40% Crit Rate)";
                        break;
                    case 2: // eTYPE_GUN_NORMAL_LONGATTACK
                    case 7: // eTYPE_GUN_NORMAL_ACCURACY_LONGATTACK
                    case 11: // eTYPE_GUN_ROCKET_LONGATTACK
                        RateOfFire = TextManager.GetStr("Long");
                        break;
                    case 3: // eTYPE_GUN_BIG
                    case 4: // eTYPE_GUN_MACHINE
                    case 5: // eTYPE_GUN_DOUBLE
                    case 8: // eTYPE_GUN_MACHINEGUN
                    case 9: // eTYPE_GUN_MACHINEGUN_ACCURACY
                    case 10: // eTYPE_GUN_DOUBLE_ACCURACY
                        RateOfFire = TextManager.GetStr("Medium");
                        break;
                }
            }
            else
            {
                RateOfFire = TextManager.GetStr("N/A");
            }				

			// Combined items are always shown as not tradable, whatever the table holds.
			Trade = TextManager.GetStr("Not tradable");

            // Comparing with the localized Weapon label limits this to weapons; target modes
            // outside 1 to 6 keep that label.
            if(TypeName == TextManager.GetStr("Weapon"))
            {
		        switch (pItemInfo.m_iTargetMode)
		        {
			        case 1:   // eACTION_GUN_ARM
				        TypeName = TextManager.GetStr("Melee");
				        break;
			        case 2:   // eACTION_GUN_HAND
				        TypeName = TextManager.GetStr("Pistol");
				        break;
			        case 3:   // eACTION_GUN_BIGARM
				        TypeName = TextManager.GetStr("Shattergun");
				        break;
			        case 4:   // eACTION_GUN_PRIMARY
				        TypeName = TextManager.GetStr("Rifle");
				        break;
			        case 5:   // eACTION_GUN_ROCKET
				        TypeName = TextManager.GetStr("Rocket");
				        break;
			        case 6:   // eACTION_GUN_THORING
				        TypeName = TextManager.GetStr("Thrown");
				        break;
		        }				
            }
			
			// Combined items always get the Special rarity instead of the table rarity.
			Rarity = TextManager.GetStr("Special");

			iTargetMode = pItemInfo.m_iTargetMode;
        }
        else
        {	
			// On the plain path every value, prices included, comes from the single iItemID row.
			CnEvent ev = new CnEvent(1, 0);
			CnEvent.SendEvent(ev,(int)iTable );
			EquipmentItemTableScript pItemInfoOrgi = (EquipmentItemTableScript)ev[0];
            ItemElement pItemInfo = pItemInfoOrgi.m_pItemData[iItemID];

		    iAccuracy	= pItemInfo.m_iUp_accuracy;
		    iDodge		= pItemInfo.m_iUp_dodge;
		    iDefence	= pItemInfo.m_iUp_protection;
		    iPower		= pItemInfo.m_iUp_power;
            iLevel = pItemInfo.m_iMinReqLev;
		    iItemPrice		= pItemInfo.m_iItemPrice;
		    iItemSelePrice	= pItemInfo.m_iItemSellPrice;
		    iSex			= pItemInfo.m_iReqSex;

            // Same enchant scaling as the combined path, e.g. level 2 gives about 1.111 and turns
            // a base 9 into 10.
            int combineLevelFactor = Helpers.ItemHelper.GetEnchantLevel(iOpt) - 1;
            float combinePercentageFactor = 1.0f + ((float)combineLevelFactor / 9.0f);
            iPointRat = Mathf.RoundToInt(pItemInfo.m_iPointRat * combinePercentageFactor);
            iGroupRat = Mathf.RoundToInt(pItemInfo.m_iGroupRat * combinePercentageFactor);
            iDefenseRat = Mathf.RoundToInt(pItemInfo.m_iDefenseRat * combinePercentageFactor);
            iHealthRat = Mathf.RoundToInt(pItemInfo.m_iHealthRat * combinePercentageFactor);

            Name = pItemInfoOrgi.m_pItemStringData[pItemInfoOrgi.m_pItemData[iItemID].m_iItemName].m_strName + (combineLevelFactor > 0 ? " +" + combineLevelFactor.ToString() : "");
            Description = pItemInfoOrgi.m_pItemStringData[pItemInfoOrgi.m_pItemData[iItemID].m_iItemName].m_strComment;

            if (iItemType == (int)eITEMTYPE.DTYPE_WEAPON)
			{
				RateOfFire = (1.0f / (pItemInfo.m_iDelayTime * 0.1f)).ToString("0.00");
				switch (pItemInfo.m_iEquipType)
				{
				  case 0: // eTYPE_GUN_NORMAL
				  case 6: // eTYPE_GUN_NORMAL_ACCURACY
					RateOfFire = TextManager.GetStr("Short");
					break;
				  case 1: // eTYPE_GUN_NORMAL_FASTATACK
					RateOfFire = TextManager.GetStr("Short") + " (+40% Crit Rate)";
					break;
				  case 2: // eTYPE_GUN_NORMAL_LONGATTACK
				  case 7: // eTYPE_GUN_NORMAL_ACCURACY_LONGATTACK
				  case 11: // eTYPE_GUN_ROCKET_LONGATTACK
					RateOfFire = TextManager.GetStr("Long");
					break;
				  case 3: // eTYPE_GUN_BIG
				  case 4: // eTYPE_GUN_MACHINE
				  case 5: // eTYPE_GUN_DOUBLE
				  case 8: // eTYPE_GUN_MACHINEGUN
				  case 9: // eTYPE_GUN_MACHINEGUN_ACCURACY
				  case 10: // eTYPE_GUN_DOUBLE_ACCURACY
					RateOfFire = TextManager.GetStr("Medium");
					break;
				}
			}
			else
			{
				RateOfFire = TextManager.GetStr("N/A");
			}

            // Any nonzero trade flag counts as tradable.
            if (pItemInfo.m_iTradeAble != 0)
            {
                Trade = TextManager.GetStr("Tradable");
            }
            else
            {
                Trade = TextManager.GetStr("Not tradable");
            }

            if (TypeName == TextManager.GetStr("Weapon"))
            {
				switch (pItemInfo.m_iTargetMode)
				{
				  case 1:
						TypeName = TextManager.GetStr("Melee");
						break;
                    case 2:
						TypeName = TextManager.GetStr("Pistol"); 
						break;
				  case 3:
						TypeName = TextManager.GetStr("Shattergun"); 
						break;
				  case 4: 
						TypeName = TextManager.GetStr("Rifle"); 
						break;
				  case 5: 
						TypeName = TextManager.GetStr("Rocket"); 
						break;
				  case 6: 
						TypeName = TextManager.GetStr("Thrown"); 
						break;
				}
            }				

			// Rarity values 1 to 5 map to labels; any other value leaves Rarity as an earlier call
			// set it.
			switch (pItemInfo.m_iRarity)
			{
			  case 1:
				Rarity = TextManager.GetStr("Common");
				break;
			  case 2:
				Rarity = TextManager.GetStr("Uncommon");
				break;
			  case 3:
				Rarity = TextManager.GetStr("Rare");
				break;
              case 4:
                Rarity = TextManager.GetStr("Ultra rare");
                break;
              case 5:
                Rarity = TextManager.GetStr("Amazing!");
                break;
			}
			iTargetMode = pItemInfo.m_iTargetMode;
        }
    }
}
