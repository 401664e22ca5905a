/*
 * Fills m_pDefaultTables.m_pPantsItemTable from the m_pPantsItemTable JSON object. Item rows,
 * string rows, icons, meshes and sounds are each converted through the manager's
 * LoadJsonDataToArray. Errors inside the conversion sequence are logged and end the sequence
 * early; they never propagate.
 */
using System;
using CustomXDT;
using CustomXDT.Tables;
using LitJson;

namespace CustomXDT.Tables
{
    public static class PantsItemTable
    {
        /// <summary>
        /// The check is only on the manager's XDTAsset. A null xdtJson passes it, then throws at
        /// the first indexer, and the catch logs it.
        /// </summary>
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("LoadTable() XDTAsset == null");
                return;
            }
            // Each array is assigned as soon as it converts. A failure part way leaves the earlier
            // arrays replaced and the later ones unchanged.
            try
            {
                var m_pPantsItemTable = xdtJson["m_pPantsItemTable"];
                JsonData m_pItemData = m_pPantsItemTable["m_pItemData"];
                tableContainer.m_pDefaultTables.m_pPantsItemTable.m_pItemData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemElement>(m_pItemData,
                        (ex) => Logger.LogError("LoadTable > m_pPantsItemTable ERROR (ItemElement): " + ex));

                JsonData m_pItemStringData = m_pPantsItemTable["m_pItemStringData"];
                tableContainer.m_pDefaultTables.m_pPantsItemTable.m_pItemStringData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pItemStringData,
                        (ex) => Logger.LogError("LoadTable > m_pPantsItemTable ERROR (StringTableElement): " + ex));

                JsonData m_pItemIconData = m_pPantsItemTable["m_pItemIconData"];
                tableContainer.m_pDefaultTables.m_pPantsItemTable.m_pItemIconData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(m_pItemIconData,
                        (ex) => Logger.LogError("LoadTable > m_pPantsItemTable ERROR (IconElement): " + ex));

                JsonData m_pItemMeshData = m_pPantsItemTable["m_pItemMeshData"];
                tableContainer.m_pDefaultTables.m_pPantsItemTable.m_pItemMeshData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(m_pItemMeshData,
                        (ex) => Logger.LogError("LoadTable > m_pPantsItemTable ERROR (MeshNameElement): " + ex));

                // Sound rows are the last step, so they are the first array left stale when
                // anything earlier throws.
                JsonData m_pItemSoundData = m_pPantsItemTable["m_pItemSoundData"];
                tableContainer.m_pDefaultTables.m_pPantsItemTable.m_pItemSoundData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<SoundElement>(m_pItemSoundData,
                        (ex) => Logger.LogError("LoadTable > m_pPantsItemTable ERROR (SoundElement): " + ex));
            }
            catch (Exception ex)
            {
                Logger.LogError("PantsItemTable Load ERR: " + ex);
            }
        }
    }
}
