/*
 * Loads the enchant, enchant group and enchant condition arrays from the XDT JSON into the default
 * tables, then serves condition lookups. GetEnchantCondition reads from
 * TableContainer.ms_tableContainer rather than from a passed-in container, so it sees condition
 * rows only after a load has filled that instance's enchant table.
 */
using System;
using Helpers;
using LitJson;
using Models;
using UnityEngine;

namespace CustomXDT.Tables
{
	public static class EnchantTable
	{
		public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
		{
			if (tableContainer.CustomXDTManager.XDTAsset == null)
			{
				Logger.LogError("LoadTable() XDTAsset == null");
				return;
			}

			try
			{
				JsonData jsonData = xdtJson["m_pEnchantTable"];
				JsonData jsonData2 = jsonData["m_pEnchantData"];
				tableContainer.m_pDefaultTables.m_pEnchantTable.m_pEnchantData = tableContainer.CustomXDTManager.LoadJsonDataToArray<EnchantElement>(jsonData2, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pEnchantTable ERROR (EnchantElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData3 = jsonData["m_pEnchantGroupData"];
				tableContainer.m_pDefaultTables.m_pEnchantTable.m_pEnchantGroupData = tableContainer.CustomXDTManager.LoadJsonDataToArray<EnchantGroupElement>(jsonData3, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pEnchantTable ERROR (EnchantGroupElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData4 = jsonData["m_pEnchantConditionData"];
				tableContainer.m_pDefaultTables.m_pEnchantTable.m_pEnchantConditionData = tableContainer.CustomXDTManager.LoadJsonDataToArray<EnchantConditionElement>(jsonData4, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pEnchantTable ERROR (EnchantConditionElement): " + ((ex != null) ? ex.ToString() : null));
				});
			}
			catch (Exception ex2)
			{
				Logger.LogError("EnchantTable Load ERR: " + ((ex2 != null) ? ex2.ToString() : null));
			}
		}

		/// <summary>
		/// Picks the condition whose ItemTypes include the item's equip location and whose
		/// EnchantLevel equals the item's level, taken from the low 16 bits of iOpt and raised to
		/// at least 1. Its LevelUntil must also be at or above the item's required level. Among
		/// those, the smallest LevelUntil wins, and the first one on ties. With required level 25
		/// and limits 20, 30 and 50, the 30 row is chosen.
		/// </summary>
		public static EnchantConditionElement GetEnchantCondition(PlayerInventoryItem playerInventoryItem)
		{
			EnchantConditionElement result;
			try
			{
				int itemType = playerInventoryItem.iTableData.m_iEquipLoc;
				int reqLevel = playerInventoryItem.iTableData.m_iMinReqLev;
				int enchLevel = ItemHelper.GetEnchantLevel(playerInventoryItem.iOpt);
				bool flag = enchLevel < 1;
				if (flag)
				{
					enchLevel = 1;
				}

				EnchantConditionElement enchCond = null;
				foreach (EnchantConditionElement e in TableContainer.ms_tableContainer.m_pDefaultTables.m_pEnchantTable.m_pEnchantConditionData)
				{
					bool flag2 = e.ItemTypes != null;
					if (flag2)
					{
						bool flag3 = Array.Exists<int>(e.ItemTypes, (int t) => t == itemType) && e.EnchantLevel == enchLevel && reqLevel <= e.LevelUntil;
						if (flag3)
						{
							bool flag4 = enchCond == null || e.LevelUntil < enchCond.LevelUntil;
							if (flag4)
							{
								enchCond = e;
							}
						}
					}
				}
				// When nothing matched, enchCond is null, so reading it here throws and the catch
				// returns null instead.
				Logger.LogWarning("Selected MaterialGroupID: " + enchCond.MaterialGroupID + " ItemType: " + itemType);
				result = enchCond;
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Logger.LogError("GetEnchantGroup ERR: " + ((ex2 != null) ? ex2.ToString() : null));
				result = null;
			}
			return result;
		}
	}
}
