/*
 * Copies the avatar grow rows from the parsed XDT JSON into the default tables' avatar table. When
 * the manager has no XDT asset loaded, it only logs an error.
 */
using System;
using LitJson;
using UnityEngine;


namespace CustomXDT.Tables
{
	public static class AvatarTable
	{
		public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
		{
			bool flag = tableContainer.CustomXDTManager.XDTAsset == null;
			if (flag)
			{
				Logger.LogError("AvatarTable.LoadTable() XDTAsset == null");
				return;
			}

			try
			{
				// A null xdtJson throws here, and the catch logs it, leaving the existing grow
				// data unchanged.
				JsonData jsonData = xdtJson["m_pAvatarTable"]["m_pAvatarGrowData"];
			tableContainer.m_pDefaultTables.m_pAvatarTable.m_pAvatarGrowData = tableContainer.CustomXDTManager.LoadJsonDataToArray<AvatarGrowElement>(jsonData, delegate (Exception ex)
				{
					Logger.LogError("LoadTable > m_pAvatarTable ERROR (AvatarGrowElement): " + ((ex != null) ? ex.ToString() : null));
				});
			}
			catch (Exception ex)
			{
				Logger.LogError("AvatarTable Load ERR: " + ((ex != null) ? ex.ToString() : null));
			}
		}
	}
}
