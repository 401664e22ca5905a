/*
 * Holds one row of 50 nano slots plus a parallel sNano array indexed by the same positions.
 * SetEntity turns an sNano into an sItemBase of type 19 that carries the skill ID in iOpt, and
 * passes a condition code on to the entity for its icon. Errors raised while copying or filling
 * the row are logged and swallowed rather than thrown.
 */
using System;
using System.Collections;
using UnityEngine;

public class OCNanoSlot
{
	protected int iNextPos;

	protected OCSlotEntity[,] m_Slot = new OCSlotEntity[1, 50];

	protected sNano[,] m_Nano = new sNano[1, 50];

	public OCSlotEntity GetEntity(int iRow, int iColum)
	{
		return m_Slot[iRow, iColum];
	}

	public OCSlotEntity[] GetEntityArray(int iRow)
	{
		OCSlotEntity[] array = null;
		try
		{
			array = new OCSlotEntity[50];
			for (int i = 0; i < 50; i++)
			{
				array[i] = m_Slot[iRow, i];
			}
			return array;
		}
		catch (Exception ex)
		{
			// A bad iRow fails on the first copy, so the catch returns the freshly allocated array
			// holding only nulls.
			Logger.LogError("GetEntityArray() ERR: " + ex);
			return array;
		}
	}

	public int SetEntity(int iRow, int iColum, sNano nanoBase, int iCondition)
	{
		sItemBase itemBase = default(sItemBase);
		itemBase.iID = nanoBase.iID;
		itemBase.iOpt = nanoBase.iSkillID;
		itemBase.iType = 19;
		if (itemBase.iID == 0)
		{
			m_Slot[iRow, iColum] = null;
			return 1;
		}
		m_Slot[iRow, iColum] = new OCSlotEntity();
		m_Slot[iRow, iColum].SlotType = 5;
		// m_Nano is written at the same column as the slot.
		m_Nano[iRow, iColum] = nanoBase;
		m_Slot[iRow, iColum].SetSlotPos(iRow, iColum);
		return m_Slot[iRow, iColum].SetItemBase(itemBase, iCondition);
	}

	public int SetEntityArray(int iRow, int iSize, sNano[] aNanoBank)
	{
		try
		{
			for (int i = 0; i < iSize; i++)
			{
				// Input is read from index i + 1, so element 0 of aNanoBank is skipped and the
				// array needs iSize + 1 entries. If it is too short, the catch keeps the slots
				// already set and still returns 0.
				if (SetEntity(iRow, i, aNanoBank[i + 1], 0) > 0)
				{
					m_Slot[iRow, i] = null;
				}
			}
			return 0;
		}
		catch (Exception ex)
		{
			Logger.LogError("SetEntityArray iSize: " + iSize + " aNanoBank.length: " + aNanoBank.Length);
			Logger.LogError("SetEntityArray ERR: " + ex);
			return 0;
		}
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

	public int GetSearchItem(int iRow, int iItemTableNum)
	{
		iNextPos = -1;
		for (int i = 0; i < 50; i++)
		{
			if (m_Slot[iRow, i] != null && m_Slot[iRow, i].Item.iItemTableID == iItemTableNum)
			{
				iNextPos = i;
				return iNextPos;
			}
		}
		return iNextPos;
	}
}
