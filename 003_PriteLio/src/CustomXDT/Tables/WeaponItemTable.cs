/*
 * Copies the weapon item table from a parsed JSON object into the container's DefaultTables. Five
 * sub-arrays (items, strings, icons, meshes, sounds) become typed element arrays through the XDT
 * manager's LoadJsonDataToArray. It touches no table besides the weapon one.
 */
using System;
using UnityEngine;
using LitJson;

namespace CustomXDT.Tables
{
    /// <summary>
    /// Table class which handles loading of the weapon item data table from DefaultTables
    /// </summary>
    public static class WeaponItemTable
    {
        /// <summary>
        /// With the default null xdtJson, the first lookup throws a NullReferenceException inside
        /// the try, which is logged, and every weapon field is left as it was.
        /// </summary>
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            // Returns early with a log when the manager has no XDTAsset, before any weapon field
            // is assigned.
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("LoadTable() XDTAsset == null");
                return;
            }

            try
            {
                JsonData weaponItemTable = xdtJson["m_pWeaponItemTable"] as JsonData;

                JsonData itemData = weaponItemTable["m_pItemData"] as JsonData;
                // Each field is replaced in turn, so a throw in a later conversion keeps the
                // arrays already assigned above it. The lambda goes to LoadJsonDataToArray as its
                // error callback and carries the element type in its message.
                tableContainer.m_pDefaultTables.m_pWeaponItemTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemElement>(itemData, ex => Logger.LogError("LoadTable > m_pWeaponItemTable ERROR (ItemElement): " + ex));

                JsonData m_pItemStringData = weaponItemTable["m_pItemStringData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pWeaponItemTable.m_pItemStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pItemStringData, ex => Logger.LogError("LoadTable > m_pWeaponItemTable ERROR (StringTableElement): " + ex));
                
                JsonData itemIconData = weaponItemTable["m_pItemIconData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pWeaponItemTable.m_pItemIconData = tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(itemIconData, ex => Logger.LogError("LoadTable > m_pWeaponItemTable ERROR (IconElement): " + ex));
                
                JsonData itemMeshData = weaponItemTable["m_pItemMeshData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pWeaponItemTable.m_pItemMeshData = tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(itemMeshData, ex => Logger.LogError("LoadTable > m_pWeaponItemTable ERROR (MeshNameElement): " + ex));
                
                JsonData itemSoundData = weaponItemTable["m_pItemSoundData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pWeaponItemTable.m_pItemSoundData = tableContainer.CustomXDTManager.LoadJsonDataToArray<SoundElement>(itemSoundData, ex => Logger.LogError("LoadTable > m_pWeaponItemTable ERROR (SoundElement): " + ex));
            }
            catch (Exception ex)
            {
                // Any lookup or conversion failure ends up here, so LoadTable itself does not
                // throw.
                Logger.LogError("WeaponItemTable Load ERR: " + ex);
            }
        }
    }
}
