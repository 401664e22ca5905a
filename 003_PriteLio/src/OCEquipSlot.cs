/*
 * Keeps 12 equipment slots and 3 nano slots as separate arrays of OCSlotEntity, with null meaning
 * empty. The set methods build entities from sItemBase values. The single-slot getters return null
 * for missing or Empty entities, but the array getters hand out the fields themselves, so writes
 * by callers change this object.
 */
using UnityEngine;


public class OCEquipSlot
{
	private OCSlotEntity[] ItemSlot = new OCSlotEntity[12];

	private OCSlotEntity[] NanoSlot = new OCSlotEntity[3];

	public int SetEntity(int equipPos, sItemBase itemBase)
	{
		if (itemBase.iID == 0)
		{
			ItemSlot[equipPos] = null;
			return 1;
		}
		ItemSlot[equipPos] = new OCSlotEntity();
		ItemSlot[equipPos].SlotType = 0;
		ItemSlot[equipPos].SetSlotPos(0, equipPos);
		return ItemSlot[equipPos].SetItemBase(itemBase);
	}

	public int EnterEntity(int equipPos)
	{
		return 0;
	}

	public int SetItemArray(int iSize, sItemBase[] aEquip)
	{
		for (int i = 0; i < iSize; i++)
		{
			if (SetEntity(i, aEquip[i]) > 0)
			{
				ItemSlot[i] = null;
			}
		}
		return 0;
	}

	/// <summary>
	/// iSize is not read. Exactly three entries are processed, and each aSlot[i] chooses which
	/// aNano element fills nano slot i, so aSlot needs at least three valid indexes into aNano.
	/// </summary>
	public int SetNanoArray(int iSize, sNano[] aNano, short[] aSlot)
	{
		sItemBase itemBase = default(sItemBase);
		for (int i = 0; i < 3; i++)
		{
			if (aNano[aSlot[i]].iID > 0)
			{
				itemBase.iID = aNano[aSlot[i]].iID;
				// Type 19 routes the entity's icon lookup to the nano table; iOpt stays at its
				// default 0 for every entry.
				itemBase.iType = 19;
			}
			else
			{
				itemBase.iID = 0;
				itemBase.iType = 0;
			}
			if (SetNaonEntity(i, itemBase) > 0)
			{
				NanoSlot[i] = null;
			}
		}
		return 0;
	}

	public int SetNaonEntity(int equipPos, sItemBase itemBase)
	{
		if (itemBase.iID == 0)
		{
			NanoSlot[equipPos] = null;
			return 1;
		}
		NanoSlot[equipPos] = new OCSlotEntity();
		NanoSlot[equipPos].SlotType = 6;
		NanoSlot[equipPos].SetSlotPos(0, equipPos);
		return NanoSlot[equipPos].SetItemBase(itemBase);
	}

	public OCSlotEntity GetItemEntity(int iSlot)
	{
		if (ItemSlot[iSlot] != null && !ItemSlot[iSlot].Empty)
		{
			return ItemSlot[iSlot];
		}
		return null;
	}

	public OCSlotEntity GetNanoEntity(int iSlot)
	{
		if (NanoSlot[iSlot] != null && !NanoSlot[iSlot].Empty)
		{
			return NanoSlot[iSlot];
		}
		return null;
	}

	public OCSlotEntity[] GetItemArray()
	{
		return ItemSlot;
	}

	public OCSlotEntity[] GetNanoArray()
	{
		return NanoSlot;
	}
}
