/*
 * Fills m_pDefaultTables.m_pQuestItemTable with item rows, string rows and icons from the
 * m_pQuestItemTable JSON object. Unlike the clothing tables, it loads no mesh or sound arrays.
 * Item rows use the QuestItemElement type.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public static class QuestItemTable
    {
        /// <summary>
        /// A null XDTAsset returns before anything is touched. A null xdtJson throws at the first
        /// indexer and is only logged.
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
                // If this key lookup fails, none of the three arrays is assigned.
                JsonData m_pQuestItemTable = xdtJson["m_pQuestItemTable"];
                JsonData m_pItemData = m_pQuestItemTable["m_pItemData"];
                tableContainer.m_pDefaultTables.m_pQuestItemTable.m_pItemData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<QuestItemElement>(m_pItemData,
                        (ex) => Logger.LogError("LoadTable > m_pQuestItemTable ERROR (ItemElement): " + ex));

                JsonData m_pItemStringData = m_pQuestItemTable["m_pItemStringData"];
                tableContainer.m_pDefaultTables.m_pQuestItemTable.m_pItemStringData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pItemStringData,
                        (ex) => Logger.LogError("LoadTable > m_pQuestItemTable ERROR (StringTableElement): " + ex));

                JsonData m_pItemIconData = m_pQuestItemTable["m_pItemIconData"];
                tableContainer.m_pDefaultTables.m_pQuestItemTable.m_pItemIconData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(m_pItemIconData,
                        (ex) => Logger.LogError("LoadTable > m_pQuestItemTable ERROR (IconElement): " + ex));
            }
            catch (Exception ex)
            {
                Logger.LogError("QuestItemTable Load ERR: " + ex);
            }
        }
    }
}
