/*
 * Holds one row of 119 bank slots, each either null or an OCSlotEntity built from an sItemBase.
 * SetEntityArray fills the row through SetEntity, which creates each entity and lets it load its
 * item data and icon. GetSearchItem and GetSearchItemNext share iNextPos as a cursor, so a scan
 * has to start with GetSearchItem.
 */
using System.Collections;
using UnityEngine;


public class OCBankSlot
{
	protected int iNextPos;

	/// <summary>
	/// The first dimension is 1, so every iRow argument must be 0 or indexing throws
	/// IndexOutOfRangeException.
	/// </summary>
	protected OCSlotEntity[,] m_Slot = new OCSlotEntity[1, 119];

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
		OCSlotEntity[] array = new OCSlotEntity[119];
		for (int i = 0; i < 119; i++)
		{
			array[i] = m_Slot[iRow, i];
		}
		return array;
	}

	/// <summary>
	/// Returns 1 when the slot ends up null. Otherwise it returns SetItemBase's result, which is 0
	/// for a positive iID and 1 for a negative one; in the negative case an empty entity stays in
	/// the slot unless the caller clears it, as SetEntityArray does.
	/// </summary>
	public int SetEntity(int iRow, int iColum, sItemBase itemBase)
	{
		Logger.Log("bank SetEntity");

		if (itemBase.iType == 119 && itemBase.iOpt == 0)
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
		m_Slot[iRow, iColum].SlotType = 3;
		m_Slot[iRow, iColum].SetSlotPos(iRow, iColum);
		return m_Slot[iRow, iColum].SetItemBase(itemBase);
	}

	public int SetEntityArray(int iRow, int iSize, sItemBase[] aBank)
	{
		for (int i = 0; i < iSize; i++)
		{
			if (SetEntity(iRow, i, aBank[i]) > 0)
			{
				m_Slot[iRow, i] = null;
			}
		}
		return 0;
	}

	public int GetEmptySlotNums(int iRow, ArrayList list)
	{
		int num = 0;
		for (int i = 0; i < 119; i++)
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
		for (int i = 0; i < 119; i++)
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
		for (int i = 0; i < 119; i++)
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
		for (int i = iNextPos + 1; i < 119; i++)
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
