/*
 * Loads the glass item table from the XDT JSON into
 * tableContainer.m_pDefaultTables.m_pGlassItemTable. It fills five arrays in a fixed order: item
 * data, strings, icons, mesh names and sounds. Each array is produced by the XDT manager's
 * LoadJsonDataToArray with a logging callback. Item data uses ItemElement here, whereas the
 * general item table uses GeneralItemElement.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public static class GlassItemTable
    {
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {

            // With no XDT asset loaded, the method returns here and no glass arrays are touched.
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError($"LoadTable() XDTAsset == null");
                return;
            }

            try
            {

                // No check runs for the key or for a null xdtJson. A failure at this point lands
                // in the catch before any section is assigned.
                var obj = xdtJson["m_pGlassItemTable"];

                // m_pItemData
                {
                    var itemdata = obj["m_pItemData"];
                    // The sections run one after another. An exception in any of them leaves the
                    // earlier sections already replaced and the later ones holding their previous
                    // arrays.
                    tableContainer.m_pDefaultTables.m_pGlassItemTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemElement>(itemdata, (ex) =>
                    {
                        // Each callback tags its log line with the element type, so a failure can
                        // be traced to its section.
                        Logger.LogError("LoadTable > m_pGlassItemTable ERROR (ItemElement): " + ex);
                        return;
                    });
                }
                // m_pItemStringData
                {
                    var itemstringdata = obj["m_pItemStringData"];
                    tableContainer.m_pDefaultTables.m_pGlassItemTable.m_pItemStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(itemstringdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pGlassItemTable ERROR (StringTableElement): " + ex);
                        return;
                    });
                }
                // m_pItemIconData
                {
                    var itemicondata = obj["m_pItemIconData"];
                    tableContainer.m_pDefaultTables.m_pGlassItemTable.m_pItemIconData = tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(itemicondata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pGlassItemTable ERROR (IconElement): " + ex);
                        return;
                    });
                }
                // m_pItemMeshData
                {
                    var itemmeshdata = obj["m_pItemMeshData"];
                    tableContainer.m_pDefaultTables.m_pGlassItemTable.m_pItemMeshData = tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(itemmeshdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pGlassItemTable ERROR (MeshNameElement): " + ex);
                        return;
                    });
                }
                // m_pItemSoundData
                {
                    var itemsounddata = obj["m_pItemSoundData"];
                    tableContainer.m_pDefaultTables.m_pGlassItemTable.m_pItemSoundData = tableContainer.CustomXDTManager.LoadJsonDataToArray<SoundElement>(itemsounddata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pGlassItemTable ERROR (SoundElement): " + ex);
                        return;
                    });
                }
            }
            catch (Exception ex)
            {
                // A single catch covers all five sections, so the exception is logged but not
                // passed to the caller.
                Logger.LogError("GlassItemTable Load ERR: " + ex);
            }
        }
    }
}
