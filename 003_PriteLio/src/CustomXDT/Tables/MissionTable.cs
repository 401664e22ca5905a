/*
 * Loads the mission table from the XDT JSON into tableContainer.m_pDefaultTables.m_pMissionTable.
 * It fills four arrays in order: journal entries, missions, mission name strings as
 * NameStringElement, and rewards. Each array is built by the XDT manager's LoadJsonDataToArray
 * with a callback that logs the failing section. One catch at the end covers all four sections.
 */
using System;
using LitJson;
using UnityEngine;

namespace CustomXDT.Tables
{
    public static class MissionTable
    {
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {

            // If the XDT asset is missing, the method returns before reading JSON, and every
            // mission array keeps its old contents.
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError($"LoadTable() XDTAsset == null");
                return;
            }

            try
            {

                // The table key is indexed without a presence check. A null xdtJson throws here
                // and is logged by the catch, with no section replaced.
                var obj = xdtJson["m_pMissionTable"];

                // m_pJournalData
                {
                    var journaldata = obj["m_pJournalData"];
                    // The blocks run in sequence. If one throws, the sections before it are
                    // already replaced and the sections after it keep their previous arrays.
                    tableContainer.m_pDefaultTables.m_pMissionTable.m_pJournalData = tableContainer.CustomXDTManager.LoadJsonDataToArray<JournalElement>(journaldata,(ex) =>
                    {
                        Logger.LogError("LoadTable > m_pMissionTable ERROR (JournalElement): " + ex );
                        return;
                    });
                }
                
                // m_pMissionData
                {
                    var missiondata = obj["m_pMissionData"];
                    tableContainer.m_pDefaultTables.m_pMissionTable.m_pMissionData = tableContainer.CustomXDTManager.LoadJsonDataToArray<MissionElement>(missiondata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pMissionTable ERROR (MissionElement): " + ex);
                        return;
                    });
                }
                
                // m_pMissionStringData
                {
                    var missionstringdata = obj["m_pMissionStringData"];
                    // Mission strings use NameStringElement rather than the StringTableElement
                    // used by the item and help tables.
                    tableContainer.m_pDefaultTables.m_pMissionTable.m_pMissionStringData = tableContainer.CustomXDTManager.LoadJsonDataToArray<NameStringElement>(missionstringdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pMissionTable ERROR (NameStringElement): " + ex);
                        return;
                    });
                }
                
                // m_pRewardData
                {
                    var rewarddata = obj["m_pRewardData"];
                    tableContainer.m_pDefaultTables.m_pMissionTable.m_pRewardData = tableContainer.CustomXDTManager.LoadJsonDataToArray<RewardElement>(rewarddata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pMissionTable ERROR (RewardElement): " + ex);
                        return;
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller cannot tell from the return
                // whether loading finished.
                Logger.LogError("MissionTable Load ERR: " + ex);
            }
        }
    }
}
