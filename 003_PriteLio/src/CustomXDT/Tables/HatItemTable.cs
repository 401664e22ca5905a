/*
 * Loads the hat item table from the XDT JSON into tableContainer.m_pDefaultTables.m_pHatItemTable.
 * It fills five arrays in a fixed order: item data as ItemElement, string data, icon data, mesh
 * names and sound data. Each one is converted by the XDT manager's LoadJsonDataToArray, and every
 * conversion gets a callback that only logs.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public static class HatItemTable
    {
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {

            // If the XDT asset is missing, the method stops before reading any JSON, and all hat
            // arrays keep their current contents.
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError($"LoadTable() XDTAsset == null");
                return;
            }

            try
            {

                // The source is indexed without a presence check. A null xdtJson therefore throws
                // here and is reported by the catch at the end.
                var obj = xdtJson["m_pHatItemTable"];

                // m_pItemData
                {
                    var itemdata = obj["m_pItemData"];
                    // The order of the blocks matters on failure. Sections assigned before an
                    // exception stay replaced, and the ones after it are never reached.
                    tableContainer.m_pDefaultTables.m_pHatItemTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemElement>(itemdata, (ex) =>
                    {
                        // The element type in each message is the only thing that tells the
                        // sections apart in the log.
                        Logger.LogError("LoadTable > m_pHatItemTable ERROR (ItemElement): " + ex);
                        return;
                    });
                }

                // m_pItemStringData
                {
                    var itemstringdata = obj["m_pItemStringData"];
                    tableContainer.m_pDefaultTables.m_pHatItemTable.m_pItemStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(itemstringdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHatItemTable ERROR (StringTableElement): " + ex);
                        return;
                    });
                }
           
                // m_pItemIconData
                {
                    var itemicondata = obj["m_pItemIconData"];
                    tableContainer.m_pDefaultTables.m_pHatItemTable.m_pItemIconData = tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(itemicondata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHatItemTable ERROR (IconElement): " + ex);
                        return;
                    });
                }
           
                // m_pItemMeshData
                {
                    var itemmeshdata = obj["m_pItemMeshData"];
                    tableContainer.m_pDefaultTables.m_pHatItemTable.m_pItemMeshData = tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(itemmeshdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHatItemTable ERROR (MeshNameElement): " + ex);
                        return;
                    });
                }
           
                // m_pItemSoundData
                {
                    var itemsounddata = obj["m_pItemSoundData"];
                    tableContainer.m_pDefaultTables.m_pHatItemTable.m_pItemSoundData = tableContainer.CustomXDTManager.LoadJsonDataToArray<SoundElement>(itemsounddata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHatItemTable ERROR (SoundElement): " + ex);
                        return;
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception from the five sections ends here. It is logged and the method
                // returns normally.
                Logger.LogError("HatItemTable Load ERR: " + ex);
            }
        }
    }
}
