/*
 * Copies the general item table from the XDT JSON into the shared default tables. It works one
 * section at a time: item data, then item strings, then item icons. Each section goes through the
 * XDT manager's LoadJsonDataToArray and is assigned straight onto
 * tableContainer.m_pDefaultTables.m_pGeneralItemTable.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public static class GeneralItemTable
    {
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {

            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError($"LoadTable() XDTAsset == null");
                return;
            }

            try
            {

                // There is no presence check here. If xdtJson is null, this indexing throws into
                // the catch below and nothing in the table is replaced.
                var obj = xdtJson["m_pGeneralItemTable"];

                // m_pItemData
                {
                    var pitemdata = obj["m_pItemData"];
                    // Sections are assigned in order. If a later section throws, the earlier ones
                    // are already replaced and the rest keep their old arrays.
                    tableContainer.m_pDefaultTables.m_pGeneralItemTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<GeneralItemElement>(pitemdata, (ex) =>
                    {
                        // The callback only logs. The element type in the message shows which
                        // section it came from.
                        Logger.LogError("LoadTable > m_pGeneralItemTable ERROR (ItemElement): " + ex);
                        return;
                    });
                }

                // m_pItemStringData
                {
                    var itemstringdata = obj["m_pItemStringData"];
                    tableContainer.m_pDefaultTables.m_pGeneralItemTable.m_pItemStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(itemstringdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pGeneralItemTable ERROR (StringTableElement): " + ex);
                        return;
                    });
                }
           
                // m_pItemIconData
                {
                    var itemicondata = obj["m_pItemIconData"];
                    tableContainer.m_pDefaultTables.m_pGeneralItemTable.m_pItemIconData = tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(itemicondata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pGeneralItemTable ERROR (IconElement): " + ex);
                        return;
                    });
                }

            }
            catch (Exception ex)
            {
                Logger.LogError("GeneralItemTable Load ERR: " + ex);
            }
        }
    }
}
