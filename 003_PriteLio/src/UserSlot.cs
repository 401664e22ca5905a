/*
 * Keeps the player's item containers (equipment, inventory, nano, quest and bank) and answers
 * CnEvent requests against them. Awake fills a table of handlers indexed by FuncType, and
 * ReceiveEvent dispatches through it by the event's ElementFuncNumber. Most handlers read a
 * container code from myevent[0], call the matching slot object, and write the result back into
 * myevent[0] with iReturn set to 1. The codes are 0 equipment, 1 inventory, 2 quest, 3 bank and 5
 * nano. ItemMove applies server move results, ItemEquip builds the next auto-equip request, and
 * ReceiveTradeSucc writes traded items into the inventory.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class UserSlot : MonoBehaviour
{

	/// <summary>
	/// Each table index must match its FuncType value, because ReceiveEvent looks handlers up by
	/// that number; an unregistered index stays null and is ignored.
	/// </summary>
	private void Awake()
	{
		base.transform.name = UserSlot.OwnName;

		arrayCallFunc[(int)UserSlot.FuncType.ItemMove] = new UserSlot.ManagerFunc(this.ItemMove);
		arrayCallFunc[(int)UserSlot.FuncType.GetEntity] = new UserSlot.ManagerFunc(this.ReceiveGetEntity);
		arrayCallFunc[(int)UserSlot.FuncType.GetEntityArray] = new UserSlot.ManagerFunc(this.ReceiveGetEntityArray);
		arrayCallFunc[(int)UserSlot.FuncType.SetEntity] = new UserSlot.ManagerFunc(this.ReceiveSetEntity);
		arrayCallFunc[(int)UserSlot.FuncType.SetEntityArray] = new UserSlot.ManagerFunc(this.ReceiveSetEntityArray);
		arrayCallFunc[(int)UserSlot.FuncType.SetArray] = new UserSlot.ManagerFunc(this.ReceiveSetArray);
		arrayCallFunc[(int)UserSlot.FuncType.GetEmptySlotNums] = new UserSlot.ManagerFunc(this.ReceiveGetEmptySlotNums);
		arrayCallFunc[(int)UserSlot.FuncType.GetEmptySlot] = new UserSlot.ManagerFunc(this.ReceiveGetEmptySlot);
		arrayCallFunc[(int)UserSlot.FuncType.SearchItem] = new UserSlot.ManagerFunc(this.ReceiveSearchItem);
		arrayCallFunc[(int)UserSlot.FuncType.SearchItemNext] = new UserSlot.ManagerFunc(this.ReceiveSearchItemNext);
		arrayCallFunc[(int)UserSlot.FuncType.Event] = new UserSlot.ManagerFunc(this.ReceiveEvent);
		arrayCallFunc[(int)UserSlot.FuncType.ItemEquip] = new UserSlot.ManagerFunc(this.ItemEquip);
		arrayCallFunc[(int)UserSlot.FuncType.TradeSucc] = new UserSlot.ManagerFunc(this.ReceiveTradeSucc);

		// Resets the per-type scan cursors that ItemEquip advances before every search.
		for (int i = 0; i < 7; i++)
		{
			this.iCurSlot[i] = 0;
		}
	}

	/// <summary>
	/// Equipment reads only the slot in myevent[2], while the other containers also pass
	/// myevent[1]. An unknown code leaves the event and iReturn untouched.
	/// </summary>
	public void ReceiveGetEntity(CnEvent myevent)
	{
		if ((int)myevent[0] == 0)
		{
			OCSlotEntity ocslotEntity = this.m_Equip.GetItemEntity((int)myevent[2]);
			myevent[0] = ocslotEntity;
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 1)
		{
			OCSlotEntity entity = this.m_Inventory.GetEntity((int)myevent[1], (int)myevent[2]);
			myevent[0] = entity;
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 5)
		{
			OCSlotEntity entity2 = this.m_NanoItem.GetEntity((int)myevent[1], (int)myevent[2]);
			myevent[0] = entity2;
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 2)
		{
			OCSlotEntity entity3 = this.m_QuestItem.GetEntity((int)myevent[1], (int)myevent[2]);
			myevent[0] = entity3;
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 3)
		{
			OCSlotEntity entity4 = this.m_BankItem.GetEntity((int)myevent[1], (int)myevent[2]);
			myevent[0] = entity4;
			myevent.iReturn = 1;
		}
	}
	/// <summary>
	/// True when GetEmptySlot(0) returns a non-negative slot number.
	/// </summary>
	public bool GetEmptyInventory()
    {
		return this.m_Inventory.GetEmptySlot(0) >= 0;
	}

	/// <summary>
	/// Unlike ReceiveGetEntity, exceptions from a container are caught and logged here, so iReturn
	/// then stays at its prior value.
	/// </summary>
	public void ReceiveGetEntityArray(CnEvent myevent)
	{
		try
		{
			if ((int)myevent[0] == 0)
			{
				myevent[0] = this.m_Equip.GetItemArray();
				myevent.iReturn = 1;
			}
			else if ((int)myevent[0] == 1)
			{
				myevent[0] = this.m_Inventory.GetEntityArray((int)myevent[1]);
				myevent.iReturn = 1;
			}
			else if ((int)myevent[0] == 5)
			{
				myevent[0] = this.m_NanoItem.GetEntityArray((int)myevent[1]);
				myevent.iReturn = 1;
			}
			else if ((int)myevent[0] == 2)
			{
				myevent[0] = this.m_QuestItem.GetEntityArray((int)myevent[1]);
				myevent.iReturn = 1;
			}
			else if ((int)myevent[0] == 3)
			{
				myevent[0] = this.m_BankItem.GetEntityArray((int)myevent[1]);
				myevent.iReturn = 1;
			}
		}
		catch (Exception ex)
		{
			Logger.LogError("ReceiveGetEntityArray() ERR: " + ((ex == null) ? null : ex.ToString()));
		}
	}

	/// <summary>
	/// Arguments are code in [0], page or group in [1], slot in [2], data in [3]; nano also takes
	/// an extra int in [4].
	/// </summary>
	public void ReceiveSetEntity(CnEvent myevent)
	{
		if ((int)myevent[0] == 0)
		{
			m_Equip.SetEntity((int)myevent[2], (sItemBase)myevent[3]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 1)
		{
			int invenNum = (int)myevent[2];
			sItemBase after = (sItemBase)myevent[3];
			// The old entity must be read before SetEntity below overwrites it. Example: same
			// table ID and type, option 3 before and 5 after, so MarkIncrease is called for that
			// slot.
			if (ItemFx.RewardArmed && after.iID != 0)
			{
				OCSlotEntity before = m_Inventory.GetEntity((int)myevent[1], invenNum);
				if (before != null && before.Item.iItemTableID == after.iID && before.Item.iItemType == after.iType && after.iOpt > before.Item.iItemOpt)
				{
					ItemFx.MarkIncrease(invenNum, after.iID);
				}
			}
			m_Inventory.SetEntity((int)myevent[1], invenNum, after);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 5)
		{
			m_NanoItem.SetEntity((int)myevent[1], (int)myevent[2], (sNano)myevent[3], (int)myevent[4]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 2)
		{
			m_QuestItem.SetEntity((int)myevent[1], (int)myevent[2], (sItemBase)myevent[3]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 3)
		{
			m_BankItem.SetEntity((int)myevent[1], (int)myevent[2], (sItemBase)myevent[3]);
			myevent.iReturn = 1;
		}
	}

	/// <summary>
	/// Loads everything from one sPCLoadData2CL block with fixed counts (12 equip, 3 nano slots, 50
	/// inventory, 41 nano, 50 quest). The bank is not filled here.
	/// </summary>
	public void ReceiveSetEntityArray(CnEvent myevent)
	{
		try
		{
			if (myevent[0] != null)
			{
				sPCLoadData2CL sPCLoadData2CL = (sPCLoadData2CL)myevent[0];
				m_Equip.SetItemArray(12, sPCLoadData2CL.aEquip);
				m_Equip.SetNanoArray(3, sPCLoadData2CL.aNanoBank, sPCLoadData2CL.aNanoSlots);
				m_Inventory.SetEntityArray(0, 50, sPCLoadData2CL.aInven);
				m_NanoItem.SetEntityArray(0, 41, sPCLoadData2CL.aNanoBank);
				m_QuestItem.SetEntityArray(0, 50, sPCLoadData2CL.aQInven);
			}
			else
			{
				Logger.Log("ReceiveSetEntityArray null Error");
			}
			// iReturn is set even when the payload was null, so callers cannot tell from it
			// whether loading happened.
			myevent.iReturn = 1;
		}
		catch (Exception ex)
		{
			Logger.LogError("ReceiveSetEntityArray ERR: " + ((ex == null) ? null : ex.ToString()));
		}
	}

	/// <summary>
	/// Replaces one page from the index in [1] with the array in [2]. Equipment has no branch, and
	/// each container uses its own fixed count.
	/// </summary>
	public void ReceiveSetArray(CnEvent myevent)
	{
		if ((int)myevent[0] == 1)
		{
			m_Inventory.SetEntityArray((int)myevent[1], 50, (sItemBase[])myevent[2]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 5)
		{
			m_NanoItem.SetEntityArray((int)myevent[1], 40, (sNano[])myevent[2]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 2)
		{
			m_QuestItem.SetEntityArray((int)myevent[1], 50, (sItemBase[])myevent[2]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 3)
		{
			m_BankItem.SetEntityArray((int)myevent[1], 119, (sItemBase[])myevent[2]);
			myevent.iReturn = 1;
		}
	}

	/// <summary>
	/// The container's return value goes into [0], and the list it receives to fill comes back in
	/// [1].
	/// </summary>
	public void ReceiveGetEmptySlotNums(CnEvent myevent)
	{
		ArrayList arrayList = new ArrayList();
		if ((int)myevent[0] == 1)
		{
			myevent[0] = this.m_Inventory.GetEmptySlotNums((int)myevent[1], arrayList);
			myevent[1] = arrayList;
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 5)
		{
			myevent[0] = this.m_NanoItem.GetEmptySlotNums((int)myevent[1], arrayList);
			myevent[1] = arrayList;
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 2)
		{
			myevent[0] = this.m_QuestItem.GetEmptySlotNums((int)myevent[1], arrayList);
			myevent[1] = arrayList;
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 3)
		{
			myevent[0] = this.m_BankItem.GetEmptySlotNums((int)myevent[1], arrayList);
			myevent[1] = arrayList;
			myevent.iReturn = 1;
		}
	}

	public void ReceiveGetEmptySlot(CnEvent myevent)
	{
		if ((int)myevent[0] == 1)
		{
			myevent[0] = this.m_Inventory.GetEmptySlot((int)myevent[1]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 5)
		{
			myevent[0] = this.m_NanoItem.GetEmptySlot((int)myevent[1]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 2)
		{
			myevent[0] = this.m_QuestItem.GetEmptySlot((int)myevent[1]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 3)
		{
			myevent[0] = this.m_BankItem.GetEmptySlot((int)myevent[1]);
			myevent.iReturn = 1;
		}
	}

	/// <summary>
	/// Nano searches take two keys, the other containers take three.
	/// </summary>
	public void ReceiveSearchItem(CnEvent myevent)
	{
		if ((int)myevent[0] == 1)
		{
			myevent[0] = this.m_Inventory.GetSearchItem((int)myevent[1], (int)myevent[2], (int)myevent[3]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 5)
		{
			myevent[0] = this.m_NanoItem.GetSearchItem((int)myevent[1], (int)myevent[2]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 2)
		{
			myevent[0] = this.m_QuestItem.GetSearchItem((int)myevent[1], (int)myevent[2], (int)myevent[3]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 3)
		{
			myevent[0] = this.m_BankItem.GetSearchItem((int)myevent[1], (int)myevent[2], (int)myevent[3]);
			myevent.iReturn = 1;
		}
	}

	/// <summary>
	/// Nano and unknown codes fall to the else branch, which reports -1 with iReturn 1 instead of
	/// leaving the event unanswered.
	/// </summary>
	public void ReceiveSearchItemNext(CnEvent myevent)
	{
		if ((int)myevent[0] == 1)
		{
			myevent[0] = this.m_Inventory.GetSearchItemNext((int)myevent[1], (int)myevent[2], (int)myevent[3]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 2)
		{
			myevent[0] = this.m_QuestItem.GetSearchItemNext((int)myevent[1], (int)myevent[2], (int)myevent[3]);
			myevent.iReturn = 1;
		}
		else if ((int)myevent[0] == 3)
		{
			myevent[0] = this.m_BankItem.GetSearchItemNext((int)myevent[1], (int)myevent[2], (int)myevent[3]);
			myevent.iReturn = 1;
		}
		else
		{
			myevent[0] = -1;
			myevent.iReturn = 1;
		}
	}

	/// <summary>
	/// An ElementFuncNumber outside 0..12 throws because the table has 13 entries.
	/// </summary>
	public void ReceiveEvent(CnEvent myevent)
	{
		if (this.arrayCallFunc[myevent.ElementFuncNumber] != null)
		{
			this.arrayCallFunc[myevent.ElementFuncNumber](myevent);
		}
	}

	/// <summary>
	/// The from side is applied first. Equipment changes are held in num/sItemBase so that one
	/// equip write and one notify event happen at the end.
	/// </summary>
	public void ItemMove(CnEvent myevent)
	{
		int num = -1;
		sItemBase sItemBase = default(sItemBase);
		sP_FE2CL_PC_ITEM_MOVE_SUCC sP_FE2CL_PC_ITEM_MOVE_SUCC = (sP_FE2CL_PC_ITEM_MOVE_SUCC)myevent[0];
		Logger.Log(string.Concat(new object[]
		{
			"Item Move eFrom ",
			sP_FE2CL_PC_ITEM_MOVE_SUCC.eFrom,
			" iFromSlotNum ",
			sP_FE2CL_PC_ITEM_MOVE_SUCC.iFromSlotNum,
			" eTo ",
			sP_FE2CL_PC_ITEM_MOVE_SUCC.eTo,
			" iToSlotNum ",
			sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum
		}));
		// eFrom/eTo use the same codes as the container switch: 0 equipment, 1 inventory, 3 bank.
		if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eFrom == 1)
		{
			this.m_Inventory.SetEntity(0, sP_FE2CL_PC_ITEM_MOVE_SUCC.iFromSlotNum, sP_FE2CL_PC_ITEM_MOVE_SUCC.FromSlotItem);
		}
		else if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eFrom == 0)
		{
			sItemBase = sP_FE2CL_PC_ITEM_MOVE_SUCC.FromSlotItem;
			num = sP_FE2CL_PC_ITEM_MOVE_SUCC.iFromSlotNum;
		}
		else if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eFrom == 3)
		{
			this.m_BankItem.SetEntity(0, sP_FE2CL_PC_ITEM_MOVE_SUCC.iFromSlotNum, sP_FE2CL_PC_ITEM_MOVE_SUCC.FromSlotItem);
		}

		if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eTo == 1)
		{
			this.m_Inventory.SetEntity(0, sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum, sP_FE2CL_PC_ITEM_MOVE_SUCC.ToSlotItem);
		}
		else if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eTo == 0)
		{
			// For an equip-to-equip swap, the from slot is written and announced here, because
			// num/sItemBase are overwritten with the to slot below.
			if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eFrom == 0)
			{
				CnEvent cnEvent = new CnEvent(5, 9, 14);
				cnEvent[0] = num;
				cnEvent[1] = sItemBase;
				CnEvent.SendEvent(cnEvent);
				this.m_Equip.SetEntity(num, sItemBase);
			}
			else if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eFrom == 1)
			{
				if (localized.WpnOverheat == eWpnOverheat.ENABLE)
				{
					// Equip slots 0 and 7 each reset their own overheat value on the avatar's
					// attack component when the feature is enabled.
					if (sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum == 0)
					{
						Logger.Log("EQUIP_SLOT_HAND");
						cnAvatarAttack cnAvatarAttack = UserContainer.GetPlayer().gameObject.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
						if (cnAvatarAttack)
						{
							cnAvatarAttack.fMainWpnOverheat = 0f;
						}
					}
					else if (sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum == 7)
					{
						Logger.Log("EQUIP_SLOT_HAND_EX");
						cnAvatarAttack cnAvatarAttack2 = UserContainer.GetPlayer().gameObject.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
						if (cnAvatarAttack2)
						{
							cnAvatarAttack2.fSubWpnOverheat = 0f;
						}
					}
				}
				// Putting an item into equip slot 8 sends a vehicle-off request packet.
				if (sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum == 8)
				{
					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VEHICLE_OFF)), 318767264, default(sP_CL2FE_REQ_PC_VEHICLE_OFF));
				}
			}
			sItemBase = sP_FE2CL_PC_ITEM_MOVE_SUCC.ToSlotItem;
			num = sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum;
		}
		else if (sP_FE2CL_PC_ITEM_MOVE_SUCC.eTo == 3)
		{
			this.m_BankItem.SetEntity(0, sP_FE2CL_PC_ITEM_MOVE_SUCC.iToSlotNum, sP_FE2CL_PC_ITEM_MOVE_SUCC.ToSlotItem);
		}

		// Example: equipment slot 3 moved to inventory slot 10 writes ToSlotItem into inventory
		// 10, then here writes FromSlotItem into equipment 3 and sends the event for slot 3.
		if (num > -1)
		{
			this.m_Equip.SetEntity(num, sItemBase);
			CnEvent cnEvent2 = new CnEvent(5, 9, 14);
			cnEvent2[0] = num;
			cnEvent2[1] = sItemBase;
			CnEvent.SendEvent(cnEvent2);
		}
	}

	/// <summary>
	/// Input is an equipment type 0..6 in myevent[0]. On return, [0] holds an
	/// sP_CL2FE_REQ_ITEM_MOVE from inventory to that equip slot, or null if no item qualified or
	/// the type was out of range.
	/// </summary>
	private void ItemEquip(CnEvent myevent)
	{
		int num = (int)myevent[0];
		myevent[0] = null;
		int num2 = 0;
		if (num >= 0 && num <= 6)
		{
			// The cursor advances before scanning, so repeated calls rotate through matching
			// items. Example: a match at slot 12 makes the next call start at 13, and a cursor at
			// 49 wraps to 0.
			if (this.iCurSlot[num] + 1 >= 50)
			{
				this.iCurSlot[num] = 0;
			}
			else
			{
				this.iCurSlot[num]++;
			}
			Component component = UserContainer.GetPlayer();
			cnOwnAvatarStatus cnOwnAvatarStatus = component.gameObject.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
			cnAvatarStatus cnAvatarStatus = component.gameObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			Status status = component.gameObject.GetComponent(typeof(Status)) as Status;
			// Maps the equip type to the item-table category passed in lookup event [0].
			switch (num)
			{
			case 0:
				num2 = 25;
				break;
			case 1:
				num2 = 23;
				break;
			case 2:
				num2 = 22;
				break;
			case 3:
				num2 = 24;
				break;
			case 4:
				num2 = 20;
				break;
			case 5:
				num2 = 19;
				break;
			case 6:
				num2 = 17;
				break;
			}
			int i;
			for (i = this.iCurSlot[num]; i < 50; i++)
			{
				OCSlotEntity entity = this.m_Inventory.GetEntity(0, i);
				if (entity != null && !entity.Empty && entity.Item.iItemType == num)
				{
					// The level requirement is the upper 16 bits of the option. Example: option
					// 0x00050003 gives 5.
					int iLevelReq = entity.Item.iItemOpt >> 16 & 65535;
					// With combine enabled, sex and mentor come from the element found by the
					// level-requirement value, and minimum level from the element found by table
					// ID. This branch accepts only mentor 0.
					if (localized.combine == eCombine.ENABLE && iLevelReq > 0)
					{
						CnEvent cnEvent = new CnEvent(1, 1);
						cnEvent[0] = num2;
						cnEvent[1] = 0;
						cnEvent[3] = iLevelReq;
						CnEvent.SendEvent(cnEvent);
						ItemElement itemElement = (ItemElement)cnEvent[0];
						CnEvent cnEvent2 = new CnEvent(1, 1);
						cnEvent2[0] = num2;
						cnEvent2[1] = 0;
						cnEvent2[3] = entity.Item.iItemTableID;
						CnEvent.SendEvent(cnEvent2);
						ItemElement itemElement2 = (ItemElement)cnEvent2[0];
						if ((int)status.iLevel >= itemElement2.m_iMinReqLev && (itemElement.m_iReqSex == 0 || cnAvatarStatus.iGender == itemElement.m_iReqSex) && itemElement.m_iMentor == 0)
						{
							this.iCurSlot[num] = i;
							myevent[0] = new sP_CL2FE_REQ_ITEM_MOVE
							{
								eFrom = 1,
								eTo = 0,
								iFromSlotNum = i,
								iToSlotNum = num
							};
							break;
						}
						Logger.Log("Not Equip item ");
					}
					else
					{
						CnEvent cnEvent3 = new CnEvent(1, 1);
						cnEvent3[0] = num2;
						cnEvent3[1] = 0;
						cnEvent3[3] = entity.Item.iItemTableID;
						CnEvent.SendEvent(cnEvent3);
						ItemElement itemElement3 = (ItemElement)cnEvent3[0];
						// Accepts the item when level, sex and mentor all pass; mentor may be 0 or
						// equal the player's guide.
						if ((int)status.iLevel >= itemElement3.m_iMinReqLev && (itemElement3.m_iReqSex == 0 || cnAvatarStatus.iGender == itemElement3.m_iReqSex) && (itemElement3.m_iMentor == 0 || itemElement3.m_iMentor == (int)cnOwnAvatarStatus.iGuide))
						{
							this.iCurSlot[num] = i;
							myevent[0] = new sP_CL2FE_REQ_ITEM_MOVE
							{
								eFrom = 1,
								eTo = 0,
								iFromSlotNum = i,
								iToSlotNum = num
							};
							break;
						}
						Logger.Log("Not Equip item ");
					}
				}
			}
			// With no match, i ends at 50, so the next call wraps the cursor back to 0.
			this.iCurSlot[num] = i;
		}
	}

	/// <summary>
	/// Entries with iID 0 or below are skipped, leaving their inventory slots as they were. Written
	/// items always get time limit 0.
	/// </summary>
	private void ReceiveTradeSucc(CnEvent recEvent)
	{
		sItemTrade[] array = (sItemTrade[])recEvent[0];
		int num = array.Length;
		for (int i = 0; i < num; i++)
		{
			sItemTrade sItemTrade = array[i];
			if (sItemTrade.iID > 0)
			{
				sItemBase iStat = default(sItemBase);
				iStat.iID = sItemTrade.iID;
				iStat.iOpt = sItemTrade.iOpt;
				iStat.iType = sItemTrade.iType;
				iStat.iTimeLimit = 0;
				this.m_Inventory.SetEntity(0, sItemTrade.iInvenNum, iStat);
			}
		}
	}

	public OCEquipSlot m_Equip = new OCEquipSlot();

	public OCInventorySlot m_Inventory = new OCInventorySlot();

	public OCNanoSlot m_NanoItem = new OCNanoSlot();

	public OCQuestSlot m_QuestItem = new OCQuestSlot();

	public OCBankSlot m_BankItem = new OCBankSlot();

	/// <summary>
	/// Scan start index into inventory page 0, one per equipment type 0..6, kept between ItemEquip
	/// calls.
	/// </summary>
	private int[] iCurSlot = new int[7];

	/// <summary>
	/// Awake assigns this as the GameObject's name.
	/// </summary>
	public static string OwnName = "UserSlot";

	/// <summary>
	/// Sized 13 to match FuncType.Max.
	/// </summary>
	private UserSlot.ManagerFunc[] arrayCallFunc = new UserSlot.ManagerFunc[13];

    public enum FuncType
	{
		GetEntity,
		GetEntityArray,
		SetEntity,
		SetEntityArray,
		SetArray,
		GetEmptySlotNums,
		GetEmptySlot,
		SearchItem,
		SearchItemNext,
		Event,
		ItemMove,
		ItemEquip,
		TradeSucc,
		Max
	}

	public delegate void ManagerFunc(CnEvent myevent);
}
