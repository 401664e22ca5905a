/*
 * Loads the chest-item table from the parsed XDT JSON, replacing its item, string and icon arrays
 * with rows converted from the matching keys under m_pChestItemTable. When no XDT asset is loaded,
 * it only logs an error. Any exception stops the remaining assignments and is logged by the catch.
 */
using System;
using LitJson;
using UnityEngine;


namespace CustomXDT.Tables
{
	public static class ChestItemTable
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
				JsonData jsonData = xdtJson["m_pChestItemTable"];
				JsonData jsonData2 = jsonData["m_pItemData"];
				// Rows here convert to ChestItemElement rather than ItemElement.
				tableContainer.m_pDefaultTables.m_pChestItemTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ChestItemElement>(jsonData2, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pChestItemTable ERROR (ItemElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData3 = jsonData["m_pItemStringData"];
				tableContainer.m_pDefaultTables.m_pChestItemTable.m_pItemStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(jsonData3, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pChestItemTable ERROR (StringTableElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData4 = jsonData["m_pItemIconData"];
				tableContainer.m_pDefaultTables.m_pChestItemTable.m_pItemIconData = tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(jsonData4, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pChestItemTable ERROR (IconElement): " + ((ex != null) ? ex.ToString() : null));
				});
			}
			catch (Exception ex2)
			{
				Logger.LogError("VehicleItemTable Load ERR: " + ((ex2 != null) ? ex2.ToString() : null));
			}
		}
	}
}
