/*
 * Fills m_pDefaultTables.m_pSkillTable from the m_pSkillTable JSON object. Skill rows, buff rows,
 * icons and string rows are each converted through the manager's LoadJsonDataToArray. The string
 * rows loaded here are the ones GetSkillStringDataByID consults when nano tunes resolve their
 * sound and effect text.
 */
using System;
using CustomXDT;
using CustomXDT.Tables;
using LitJson;

namespace CustomXDT.Tables
{
    public static class SkillTable
    {
        /// <summary>
        /// A null XDTAsset returns early. A null xdtJson throws at the first indexer and is only
        /// logged.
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
                var m_pSkillTable = xdtJson["m_pSkillTable"];
                JsonData m_pSkillData = m_pSkillTable["m_pSkillData"];
                tableContainer.m_pDefaultTables.m_pSkillTable.m_pSkillData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<SkillElement>(m_pSkillData,
                        (ex) => Logger.LogError("LoadTable > m_pSkillTable ERROR (SkillElement): " + ex));

                // Buff rows have their own element type, SkillBuffElement. They are assigned only
                // if the skill rows converted without throwing.
                JsonData m_pSkillBuffData = m_pSkillTable["m_pSkillBuffData"];
                tableContainer.m_pDefaultTables.m_pSkillTable.m_pSkillBuffData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<SkillBuffElement>(m_pSkillBuffData,
                        (ex) => Logger.LogError("LoadTable > m_pSkillTable ERROR (SkillBuffElement): " + ex));

                JsonData m_pSkillIconData = m_pSkillTable["m_pSkillIconData"];
                tableContainer.m_pDefaultTables.m_pSkillTable.m_pSkillIconData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(m_pSkillIconData,
                        (ex) => Logger.LogError("LoadTable > m_pSkillTable ERROR (IconElement): " + ex));

                // String rows load last, so any earlier failure leaves them with their previous
                // contents.
                JsonData m_pSkillStringData = m_pSkillTable["m_pSkillStringData"];
                tableContainer.m_pDefaultTables.m_pSkillTable.m_pSkillStringData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pSkillStringData,
                        (ex) => Logger.LogError("LoadTable > m_pSkillTable ERROR (StringTableElement): " + ex));
            }
            catch (Exception ex)
            {
                Logger.LogError("SkillTable Load ERR: " + ex);
            }
        }
    }
}
