/*
 * Keeps the barter rows from the XDT JSON in a private static array and answers trade questions
 * against it. GetBarter finds the row for an NPC and item, and CountOwned tallies matching stacks
 * in the player's inventory. CanAfford combines both to check the taros price and every item
 * requirement.
 */
using System;
using LitJson;
using Models;
using UnityEngine;

namespace CustomXDT.Tables
{
	public static class BarterTable
	{
		public static int CurrentVendorNpc = 0;
		public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
		{
			if (tableContainer.CustomXDTManager.XDTAsset == null)
			{
				Logger.LogError("BarterTable.LoadTable() XDTAsset == null");
				return;
			}

			try
			{
				JsonData jsonData = xdtJson["m_pBarterTable"]["m_pBarterData"];
				ms_barters = tableContainer.CustomXDTManager.LoadJsonDataToArray<BarterElement>(jsonData, delegate (Exception ex)
				{
					Logger.LogError("BarterTable.LoadTable > m_pBarterTable ERROR (BarterElement): " + ((ex != null) ? ex.ToString() : null));
				});
			}
			catch (Exception ex)
			{
				Logger.LogError("BarterTable Load ERR: " + ((ex != null) ? ex.ToString() : null));
			}
		}
		/// <summary>
		/// Linear scan that returns the first row matching all three keys, or null when none does
		/// or before any table is loaded.
		/// </summary>
		public static BarterElement GetBarter(int iNpcNumber, int iItemType, int iItemID)
		{
			
			for (int i = 0; i < ms_barters.Length; i++)
			{
				BarterElement barterElement = ms_barters[i];
				if (barterElement != null
					&& barterElement.m_iNpcNumber == iNpcNumber
					&& barterElement.m_iItemType == iItemType
					&& barterElement.m_iitemID == iItemID)
				{
					return barterElement;
				}
			}
			return null;
		}

		/// <summary>
		/// Only entries with iSlotType 1 count. A positive iOpt is taken as the stack size and
		/// anything else as one item, so stacks with iOpt 5 and 0 give 6. Returns 0 while the
		/// inventory is missing.
		/// </summary>
		public static int CountOwned(int iItemType, int iItemID)
		{
			int num = 0;
			InventoryManagerScript instance = InventoryManagerScript.Instance;
			if (instance == null || instance.PlayerInventoryList == null)
			{
				return 0;
			}
			foreach (PlayerInventoryItem playerInventoryItem in instance.PlayerInventoryList)
			{
				bool flag = playerInventoryItem != null && playerInventoryItem.iSlotType == 1 && (int)playerInventoryItem.ItemType == iItemType && playerInventoryItem.iID == iItemID;
				if (flag)
				{
					num += ((playerInventoryItem.iOpt > 0) ? playerInventoryItem.iOpt : 1);
				}
			}
			return num;
		}
		/// <summary>
		/// A null barter counts as affordable. The requirement arrays are walked by m_aCount's
		/// length, and slots with a zero count or zero ID are skipped.
		/// </summary>
		public static bool CanAfford(BarterElement b, int iTaros)
		{
			if (b == null)
			{
				return true;
			}
			bool flag = iTaros < b.m_iBarterTaros;
			bool result;
			if (flag)
			{
				result = false;
			}
			else if (b.m_aType == null || b.m_aID == null || b.m_aCount == null)
			{
				result = true;
			}
			else
			{
				for (int i = 0; i < b.m_aCount.Length; i++)
				{
					bool flag2 = b.m_aCount[i] > 0 && b.m_aID[i] != 0 && BarterTable.CountOwned(b.m_aType[i], b.m_aID[i]) < b.m_aCount[i];
					if (flag2)
					{
						return false;
					}
				}
				result = true;
			}
			return result;
		}

		private static BarterElement[] ms_barters = new BarterElement[0];
	}
}
