/*
 * Loads the first-use data and its string table from m_pFirstUseTable in the parsed XDT JSON into
 * the default tables. When no XDT asset is loaded, it logs and returns early.
 */
using System;
using LitJson;
using UnityEngine;

namespace CustomXDT.Tables
{
	public static class FirstUseTable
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
				// Data is assigned before strings, so a failure on the second key leaves the new
				// data paired with the old strings; the catch only logs it.
				JsonData jsonData = xdtJson["m_pFirstUseTable"];
				JsonData jsonData2 = jsonData["m_pFirstUseData"];
				tableContainer.m_pDefaultTables.m_pFirstUseTable.m_pFirstUseData = tableContainer.CustomXDTManager.LoadJsonDataToArray<FirstUseTableElement>(jsonData2, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pFirstUseTable ERROR (FirstUseTableElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData3 = jsonData["m_pFirstUseString"];
				tableContainer.m_pDefaultTables.m_pFirstUseTable.m_pFirstUseString = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(jsonData3, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pFirstUseTable ERROR (StringTableElement): " + ((ex != null) ? ex.ToString() : null));
				});
			}
			catch (Exception ex2)
			{
				Logger.LogError("FirstUseTable Load ERR: " + ((ex2 != null) ? ex2.ToString() : null));
			}
		}
	}
}
