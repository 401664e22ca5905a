/*
 * Copies the seven NPC sub-arrays of the m_pNpcTable JSON object into
 * m_pDefaultTables.m_pNpcTable. The manager's LoadJsonDataToArray converts each one into its
 * element type. The method returns early when the manager has no XDT asset. Otherwise it converts
 * the arrays in a fixed order inside one try block, which logs any exception instead of rethrowing
 * it.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public static class NpcTable
    {
        /// <summary>
        /// xdtJson must hold an m_pNpcTable object. A null document throws inside the try and is
        /// only logged, so the caller gets no failure signal and the NPC arrays keep their previous
        /// contents.
        /// </summary>
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("LoadTable() XDTAsset == null");
                return;
            }

            // Order matters on failure: an exception stops the sequence. Arrays assigned before it
            // are replaced, and those after it stay as they were.
            try
            {
                var m_pNpcTable = xdtJson["m_pNpcTable"];
                JsonData m_pNpcData = m_pNpcTable["m_pNpcData"];
                tableContainer.m_pDefaultTables.m_pNpcTable.m_pNpcData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<NpcTableElement>(m_pNpcData,
                        ex => Logger.LogError("LoadTable > m_pNpcTable ERROR (NpcTableElement): " + ex));

                JsonData m_pNpcStringData = m_pNpcTable["m_pNpcStringData"];
                tableContainer.m_pDefaultTables.m_pNpcTable.m_pNpcStringData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pNpcStringData,
                        ex => Logger.LogError("LoadTable > m_pNpcTable ERROR (StringTableElement): " + ex));

                // Barker rows use StringTableElement, the same element type as m_pNpcStringData,
                // but are stored in their own array.
                JsonData m_pNpcBarkerData = m_pNpcTable["m_pNpcBarkerData"];
                tableContainer.m_pDefaultTables.m_pNpcTable.m_pNpcBarkerData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pNpcBarkerData,
                        ex => Logger.LogError("LoadTable > m_pNpcTable ERROR (StringTableElement): " + ex));

                JsonData m_pNpcMeshData = m_pNpcTable["m_pNpcMeshData"];
                tableContainer.m_pDefaultTables.m_pNpcTable.m_pNpcMeshData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(m_pNpcMeshData,
                        ex => Logger.LogError("LoadTable > m_pNpcTable ERROR (MeshNameElement): " + ex));

                JsonData m_pNpcIconData = m_pNpcTable["m_pNpcIconData"];
                tableContainer.m_pDefaultTables.m_pNpcTable.m_pNpcIconData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(m_pNpcIconData,
                        ex => Logger.LogError("LoadTable > m_pNpcTable ERROR (IconElement): " + ex));

                // Group and service rows have their own element types, NpcGroupTableElement and
                // ServiceString. Their logged errors name those types.
                JsonData m_pNpcGroupData = m_pNpcTable["m_pNpcGroupData"];
                tableContainer.m_pDefaultTables.m_pNpcTable.m_pNpcGroupData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<NpcGroupTableElement>(m_pNpcGroupData,
                        ex => Logger.LogError("LoadTable > m_pNpcTable ERROR (NpcGroupTableElement): " + ex));

                JsonData m_pNpcServiceData = m_pNpcTable["m_pNpcServiceData"];
                tableContainer.m_pDefaultTables.m_pNpcTable.m_pNpcServiceData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<ServiceString>(m_pNpcServiceData,
                        ex => Logger.LogError("LoadTable > m_pNpcTable ERROR (ServiceString): " + ex));
            }
            catch (Exception ex)
            {
                Logger.LogError("NpcTable Load ERR: " + ex);
            }
        }
    }
}
