/*
 * Holds one row of 50 inventory slots, each null or an OCSlotEntity with SlotType 1. SetEntity
 * clears a slot for a zero iID, or for type 7 with option 0, and otherwise builds an entity that
 * loads its item data and icon. GetSearchItem resets the shared iNextPos cursor to the first match
 * by table ID and type, and GetSearchItemNext resumes after it, so calls must come in that order.
 */
using System.Collections;
using UnityEngine;

public class OCInventorySlot
{
	protected int iNextPos;

	protected OCSlotEntity[,] m_Slot = new OCSlotEntity[1, 50];

	public int NextPos
	{
		get
		{
			return iNextPos;
		}
		set
		{
			iNextPos = value;
		}
	}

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
		m_Slot[iRow, iColum].SlotType = 1;
		m_Slot[iRow, iColum].SetSlotPos(iRow, iColum);
		return m_Slot[iRow, iColum].SetItemBase(itemBase);
	}

	public int SetEntityArray(int iRow, int iSize, sItemBase[] aInven)
	{
		for (int i = 0; i < iSize; i++)
		{
			if (SetEntity(iRow, i, aInven[i]) > 0)
			{
				m_Slot[iRow, i] = null;
			}
		}
		return 0;
	}

	/// <summary>
	/// Indexes of null slots are appended without clearing list, so a reused list keeps earlier
	/// entries, while the returned count covers only this call.
	/// </summary>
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
		// When no further match exists it returns -1 but leaves iNextPos at the last hit.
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
