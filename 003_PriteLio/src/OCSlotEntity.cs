/*
 * Holds one slot's item head, grid position, slot type and icon data. SetItemBase copies an
 * sItemBase into the head, marks the slot filled and calls MakeIcon, which resolves an IconElement
 * through CnEvent table lookups chosen by item type. LoadIconImage then turns that element into a
 * texture after adjusting it for the nano condition, so it must come after SetItemBase. An iID of
 * zero or less clears the slot and its icon fields.
 */
using UnityEngine;


public class OCSlotEntity
{
	public enum eCondition
	{
		eCondition_None = 0,
		eCondition_Quest = 1,
		eCondition_Ready = 2,
		eCondition_Made = 3,
		eCondition_NoNano = 4,
		eCondition_OtherNanoInSet = 5
	}

	protected int m_iRow = -1;

	protected int m_iColum = -1;

	protected int m_SlotType = -1;

	protected bool bEmpty = true;

	protected sItemHead itemHead;

	public IconElement pIconElement;

	public Texture2D pIconImage;

	public Texture2D pIconSubImage;

	/// <summary>
	/// Condition code read only by LoadIconImage; it is 0 on a new entity until the two-argument
	/// SetItemBase sets it.
	/// </summary>
	protected int nanoCondition;

	public sItemHead Item => this.itemHead;

	public int Colum
	{
		get
		{
			return m_iColum;
		}
		set
		{
			m_iColum = value;
		}
	}

	public int Row
	{
		get
		{
			return m_iRow;
		}
		set
		{
			m_iRow = value;
		}
	}

	public int SlotType
	{
		get
		{
			return m_SlotType;
		}
		set
		{
			m_SlotType = value;
		}
	}

	public bool Empty
	{
		get
		{
			return bEmpty;
		}
		set
		{
			bEmpty = value;
		}
	}

	private void MakeIcon()
	{
		int iTableIdx = -1;
		int iRow = -1;
		int iCol = -1;
		// Types 0 to 6 and 10 each map to their own table number. That number is sent with the
		// item index in one lookup, and the returned element supplies the icon column.
		if (itemHead.iItemType <= 6 || itemHead.iItemType == 10)
		{
			int num = 0;
			switch (itemHead.iItemType)
			{
			case 0:
				num = 25;
				break;
			case 1:
				num = 23;
				break;
			case 2:
				num = 22;
				break;
			case 3:
				num = 24;
				break;
			case 4:
				num = 20;
				break;
			case 5:
				num = 19;
				break;
			case 6:
				num = 17;
				break;
			case 10:
				num = 26;
				break;
			}
			// Takes the upper 16 bits of iItemOpt, so 0x00050003 gives 5. This value is used only
			// when combining is on and it is above 0; otherwise the table ID is the lookup key.
			int iIndex = (itemHead.iItemOpt >> 16) & 0xFFFF;
			if (localized.combine != eCombine.ON || iIndex <= 0)
			{
				iIndex = itemHead.iItemTableID;
			}
			CnEvent cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, num, 0, iIndex);
			ItemElement itemElement = (ItemElement)cnEvent[0];
			iTableIdx = num;
			iRow = 2;
			iCol = itemElement.m_iIcon;
		}
		else if (itemHead.iItemType == 19)
		{
			CnEvent cnEvent = new CnEvent(1, 0);
			cnEvent[0] = 9;
			CnEvent.SendEvent(cnEvent);
			NanoTableScript nanoTableScript = (NanoTableScript)cnEvent[0];
			// An out-of-range table ID returns before the icon lookup, leaving pIconElement as it
			// was.
			if (nanoTableScript.m_pNanoData.Length <= itemHead.iItemTableID)
			{
				return;
			}
			NanoElement nanoElement = nanoTableScript.m_pNanoData[itemHead.iItemTableID];
			iTableIdx = 9;
			iRow = 3;
			iCol = nanoElement.m_iIcon1;
		}
		else if (itemHead.iItemType == 8)
		{
			CnEvent cnEvent = new CnEvent(1, 0);
			cnEvent[0] = 29;
			CnEvent.SendEvent(cnEvent);
			QuestItemTableScript questItemTableScript = (QuestItemTableScript)cnEvent[0];
			if (questItemTableScript.m_pItemData.Length <= itemHead.iItemTableID)
			{
				return;
			}
			QuestItemElement questItemElement = questItemTableScript.m_pItemData[itemHead.iItemTableID];
			iCol = questItemElement.m_iIcon;
			// This branch also returns before the final lookup, so pIconElement keeps its previous
			// value.
			return;
		}
		else if (itemHead.iItemType == 9)
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 28;
			cnEvent[1] = 0;
			cnEvent[2] = itemHead.iItemTableID;
			CnEvent.SendEvent(cnEvent);
			ChestItemElement chestItemElement = (ChestItemElement)cnEvent[0];
			iTableIdx = 28;
			iRow = 2;
			iCol = chestItemElement.m_iIcon;
		}
		else if (itemHead.iItemType == 24)
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 9;
			cnEvent[1] = 0;
			cnEvent[2] = itemHead.iItemTableID;
			CnEvent.SendEvent(cnEvent);
			NanoElement nanoElement2 = (NanoElement)cnEvent[0];
			iTableIdx = 9;
			iRow = 6;
			iCol = nanoElement2.m_iIcon1;
		}
		else if (itemHead.iItemType == 30)
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 10;
			cnEvent[1] = 0;
			cnEvent[2] = itemHead.iItemTableID;
			CnEvent.SendEvent(cnEvent);
			NpcTableElement npcTableElement = (NpcTableElement)cnEvent[0];
			iTableIdx = 10;
			iRow = 3;
			iCol = npcTableElement.m_iIcon1;
		}
		else if (itemHead.iItemType == 27)
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 12;
			cnEvent[1] = 0;
			cnEvent[2] = itemHead.iItemTableID;
			CnEvent.SendEvent(cnEvent);
			SkillElement skillElement = (SkillElement)cnEvent[0];
			iTableIdx = 12;
			iRow = 2;
			iCol = skillElement.m_iIcon;
		}
		else if (itemHead.iItemType == 138)
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 12;
			cnEvent[1] = 1;
			cnEvent[2] = itemHead.iItemTableID;
			CnEvent.SendEvent(cnEvent);
			SkillBuffElement skillBuffElement = (SkillBuffElement)cnEvent[0];
			iTableIdx = 12;
			iRow = 2;
			iCol = skillBuffElement.m_iBuffIcon;
		}
		else
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 27;
			cnEvent[1] = 0;
			cnEvent[2] = itemHead.iItemTableID;
			CnEvent.SendEvent(cnEvent);
			GeneralItemElement generalItemElement = (GeneralItemElement)cnEvent[0];
			iTableIdx = 27;
			iRow = 2;
			iCol = generalItemElement.m_iIcon;
		}
		// Each branch that reaches here has set a table index, row and column, and the three are
		// sent together to fetch the IconElement.
		CnEvent cnEvent2 = new CnEvent(1, 1);
		cnEvent2[0] = iTableIdx;
		cnEvent2[1] = iRow;
		cnEvent2[2] = iCol;
		CnEvent.SendEvent(cnEvent2);
		pIconElement = (IconElement)cnEvent2[0];
	}

	public void LoadIconImage()
	{
		if (pIconElement != null)
		{
			pIconImage = AvatarUtil.GetIconTexture(pIconElement);
			// Values 2 and 5 match eCondition_Ready and eCondition_OtherNanoInSet, and 4 matches
			// eCondition_NoNano. The element is changed in place and the texture is fetched again,
			// so pIconImage reflects the altered icon type and number.
			if (nanoCondition == 2 || nanoCondition == 5)
			{
				pIconElement.m_iIconType = 5;
				pIconElement.m_iIconNumber = 36;
			}
			else if (nanoCondition == 2)
			{
				pIconElement.m_iIconType = 5;
			}
			else if (nanoCondition == 4)
			{
				pIconElement.m_iIconNumber = 36;
			}
			pIconImage = AvatarUtil.GetIconTexture(pIconElement);
		}
	}

	/// <summary>
	/// Returns 0 when the slot was filled and 1 when it was cleared. The slot position and type are
	/// untouched, and nanoCondition keeps whatever it held before.
	/// </summary>
	public int SetItemBase(sItemBase itemBase)
	{
		if (itemBase.iID > 0)
		{
			itemHead.iItemTableID = itemBase.iID;
			itemHead.iItemType = itemBase.iType;
			itemHead.iItemOpt = itemBase.iOpt;
			itemHead.iItemTimeLimit = itemBase.iTimeLimit;
			bEmpty = false;
			MakeIcon();
			return 0;
		}
		bEmpty = true;
		pIconImage = null;
		pIconElement = null;
		pIconSubImage = null;
		return 1;
	}

	/// <summary>
	/// Works like the other overload but also stores iCondition for LoadIconImage.
	/// </summary>
	public int SetItemBase(sItemBase itemBase, int iCondition)
	{
		if (itemBase.iID > 0)
		{
			itemHead.iItemTableID = itemBase.iID;
			itemHead.iItemType = itemBase.iType;
			itemHead.iItemOpt = itemBase.iOpt;
			itemHead.iItemTimeLimit = itemBase.iTimeLimit;
			bEmpty = false;
			nanoCondition = iCondition;
			MakeIcon();
			return 0;
		}
		bEmpty = true;
		pIconImage = null;
		pIconElement = null;
		pIconSubImage = null;
		return 1;
	}

	public void SetSlotPos(int iRow, int iColum)
	{
		m_iColum = iColum;
		m_iRow = iRow;
	}
}
