/*
 * Fills the vehicle item table inside the container's DefaultTables from an already parsed JSON
 * object. It turns five sub-arrays (items, strings, icons, meshes, sounds) into typed element
 * arrays through the XDT manager's LoadJsonDataToArray. It writes only those five vehicle fields.
 */
using System;
using UnityEngine;
using LitJson;

namespace CustomXDT.Tables
{
    /// <summary>
    /// Table class which handles loading of the vehicle item data table from DefaultTables
    /// </summary>
    public static class VehicleItemTable
    {
        /// <summary>
        /// xdtJson defaults to null, and a null object makes the first indexer throw inside the
        /// try, so the error is only logged and no field is assigned.
        /// </summary>
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            // Logs and returns when the manager has no XDTAsset loaded, leaving every vehicle
            // field as it was.
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("LoadTable() XDTAsset == null");
                return;
            }

            try
            {
                JsonData vehicleItemTable = xdtJson["m_pVehicleItemTable"] as JsonData;

                JsonData itemData = vehicleItemTable["m_pItemData"] as JsonData;
                // The assignments run in sequence, so an exception part way leaves the earlier
                // arrays replaced and the later ones unchanged. Each lambda is passed as
                // LoadJsonDataToArray's error callback, and its message names the element type so
                // a log shows which array failed.
                tableContainer.m_pDefaultTables.m_pVehicleItemTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemElement>(itemData, ex => Logger.LogError("LoadTable > m_pVehicleItemTable ERROR (ItemElement): " + ex));

                JsonData itemStringData = vehicleItemTable["m_pItemStringData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pVehicleItemTable.m_pItemStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(itemStringData, ex => Logger.LogError("LoadTable > m_pVehicleItemTable ERROR (StringTableElement): " + ex));

                JsonData itemIconData = vehicleItemTable["m_pItemIconData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pVehicleItemTable.m_pItemIconData = tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(itemIconData, ex => Logger.LogError("LoadTable > m_pVehicleItemTable ERROR (IconElement): " + ex));

                JsonData itemMeshData = vehicleItemTable["m_pItemMeshData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pVehicleItemTable.m_pItemMeshData = tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(itemMeshData, ex => Logger.LogError("LoadTable > m_pVehicleItemTable ERROR (MeshNameElement): " + ex));

                JsonData itemSoundData = vehicleItemTable["m_pItemSoundData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pVehicleItemTable.m_pItemSoundData = tableContainer.CustomXDTManager.LoadJsonDataToArray<SoundElement>(itemSoundData, ex => Logger.LogError("LoadTable > m_pVehicleItemTable ERROR (SoundElement): " + ex));
            }
            catch (Exception ex)
            {
                // Catches anything thrown by the lookups or conversions above, so a bad table
                // never propagates to the caller.
                Logger.LogError("VehicleItemTable Load ERR: " + ex);
            }
        }
    }
}
