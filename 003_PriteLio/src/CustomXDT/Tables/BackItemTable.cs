/*
 * Fills the back-item table from the parsed XDT JSON by converting five arrays under
 * m_pBackItemTable into item, string, icon, mesh and sound element arrays. The XDT asset check
 * must pass first; otherwise only an error is logged. Each conversion gets its own logging
 * callback that names the element type. Anything thrown escapes to one catch that covers the whole
 * load.
 */
using System;
using LitJson;
using UnityEngine;


namespace CustomXDT.Tables
{
	public static class BackItemTable
	{
		/// <summary>
		/// xdtJson defaults to null, so callers must pass the parsed document; a null one only
		/// reaches the catch and is logged.
		/// </summary>
		public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
		{
			if (tableContainer.CustomXDTManager.XDTAsset == null)
			{
				Logger.LogError("LoadTable() XDTAsset == null");
				return;
			}

			try
			{
				// Sub-tables are assigned one after another. An exception partway through leaves
				// the earlier ones replaced and the later ones holding whatever they held before.
				JsonData jsonData = xdtJson["m_pBackItemTable"];
				JsonData jsonData2 = jsonData["m_pItemData"];
				tableContainer.m_pDefaultTables.m_pBackItemTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemElement>(jsonData2, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pBackItemTable ERROR (ItemElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData3 = jsonData["m_pItemStringData"];
				tableContainer.m_pDefaultTables.m_pBackItemTable.m_pItemStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(jsonData3, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pBackItemTable ERROR (StringTableElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData4 = jsonData["m_pItemIconData"];
				tableContainer.m_pDefaultTables.m_pBackItemTable.m_pItemIconData = tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(jsonData4, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pBackItemTable ERROR (IconElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData5 = jsonData["m_pItemMeshData"];
				tableContainer.m_pDefaultTables.m_pBackItemTable.m_pItemMeshData = tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(jsonData5, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pBackItemTable ERROR (MeshNameElement): " + ((ex != null) ? ex.ToString() : null));
				});
				JsonData jsonData6 = jsonData["m_pItemSoundData"];
				tableContainer.m_pDefaultTables.m_pBackItemTable.m_pItemSoundData = tableContainer.CustomXDTManager.LoadJsonDataToArray<SoundElement>(jsonData6, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pBackItemTable ERROR (SoundElement): " + ((ex != null) ? ex.ToString() : null));
				});
			}
			catch (Exception ex2)
			{
				Logger.LogError("BackItemTable Load ERR: " + ((ex2 != null) ? ex2.ToString() : null));
			}
		}
	}
}
