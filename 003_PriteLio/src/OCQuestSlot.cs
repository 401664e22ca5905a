/*
 * Holds one row of 50 quest slots, each null or an OCSlotEntity with SlotType 2. SetEntity treats
 * a zero iID, or type 7 with option 0, as an empty slot and returns 1; otherwise the entity loads
 * the item and its icon. SetEntityArray fills columns 0 to iSize - 1 and nulls any slot whose set
 * returned above 0.
 */
using System.Collections;
using UnityEngine;

public class OCQuestSlot
{
	protected int iNextPos;

	protected OCSlotEntity[,] m_Slot = new OCSlotEntity[1, 50];

	public OCSlotEntity GetEntity(int iRow, int iColum)
	{
		return m_Slot[iRow, iColum];
	}

	public OCSlotEntity[] GetEntityArray(int iRow)
	{
		OCSlotEntity[] array = new OCSlotEntity[50];
		for (int i = 0; i < 50; i++)
		{
			array[i] = m_Slot[iRow, i];
		}
		return array;
	}

	public int SetEntity(int iRow, int iColum, sItemBase itemBase)
	{
		if (itemBase.iType == 7 && itemBase.iOpt == 0)
		{
			m_Slot[iRow, iColum] = null;
			return 1;
		}
		if (itemBase.iID == 0)
		{
			m_Slot[iRow, iColum] = null;
			return 1;
		}
		m_Slot[iRow, iColum] = new OCSlotEntity();
		m_Slot[iRow, iColum].SlotType = 2;
		m_Slot[iRow, iColum].SetSlotPos(iRow, iColum);
		return m_Slot[iRow, iColum].SetItemBase(itemBase);
	}

	public int SetEntityArray(int iRow, int iSize, sItemBase[] aQuest)
	{
		for (int i = 0; i < iSize; i++)
		{
			if (SetEntity(iRow, i, aQuest[i]) > 0)
			{
				m_Slot[iRow, i] = null;
			}
		}
		return 0;
	}

	public int GetEmptySlotNums(int iRow, ArrayList list)
	{
		int num = 0;
		for (int i = 0; i < 50; i++)
		{
			if (m_Slot[iRow, i] == null)
			{
				num++;
				list.Add(i);
			}
		}
		return num;
	}

	/// <summary>
	/// Returns the lowest null column, or -1 once all 50 are filled.
	/// </summary>
	public int GetEmptySlot(int iRow)
	{
		for (int i = 0; i < 50; i++)
		{
			if (m_Slot[iRow, i] == null)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A match needs both the table ID and the item type. The first hit is stored in iNextPos so
	/// that GetSearchItemNext can continue from the next column.
	/// </summary>
	public int GetSearchItem(int iRow, int iItemTableNum, int iItemType)
	{
		iNextPos = -1;
		for (int i = 0; i < 50; i++)
		{
			if (m_Slot[iRow, i] != null && m_Slot[iRow, i].Item.iItemTableID == iItemTableNum && m_Slot[iRow, i].Item.iItemType == iItemType)
			{
				iNextPos = i;
				return iNextPos;
			}
		}
		return iNextPos;
	}

	public int GetSearchItemNext(int iRow, int iItemTableNum, int iItemType)
	{
		for (int i = iNextPos + 1; i < 50; i++)
		{
			if (m_Slot[iRow, i] != null && m_Slot[iRow, i].Item.iItemTableID == iItemTableNum && m_Slot[iRow, i].Item.iItemType == iItemType)
			{
				iNextPos = i;
				return iNextPos;
			}
		}
		return -1;
	}
}
