/*
 * Loads the help table from the XDT JSON into tableContainer.m_pDefaultTables.m_pHelpTable. It
 * fills five arrays in order: help entries, help pages, page descriptions, page strings and help
 * strings. The last two are both read as StringTableElement. Each array comes from the XDT
 * manager's LoadJsonDataToArray with a callback that logs the section.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public static class HelpTable
    {
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {

            // If no XDT asset is loaded, the method returns and every help array keeps its
            // previous contents.
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError($"LoadTable() XDTAsset == null");
                return;
            }

            try
            {

                // Nothing checks for the key first. A null xdtJson throws here, goes to the catch,
                // and no help section is replaced.
                var obj = xdtJson["m_pHelpTable"];

                // m_pHelpData
                {
                    var helpdata = obj["m_pHelpData"];
                    // The five sections are assigned one by one. If one throws, those already done
                    // stay replaced and the remaining ones are skipped.
                    tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpData = tableContainer.CustomXDTManager.LoadJsonDataToArray<HelpTableElement>(helpdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHelpTable ERROR (HelpTableElement): " + ex);
                        return;
                    });
                }

                // m_pHelpPageData
                {
                    var helppagedata = obj["m_pHelpPageData"];
                    tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpPageData = tableContainer.CustomXDTManager.LoadJsonDataToArray<HelpPageTableElement>(helppagedata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHelpTable ERROR (HelpPageTableElement): " + ex);
                        return;
                    });
                }
                
                // m_pHelpPageDescData
                {
                    var helppagedescdata = obj["m_pHelpPageDescData"];
                    tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpPageDescData = tableContainer.CustomXDTManager.LoadJsonDataToArray<HelpPageDescTableElement>(helppagedescdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHelpTable ERROR (HelpPageDescTableElement): " + ex);
                        return;
                    });
                }
                
                // m_pHelpPageString
                {
                    // The block-local variable name is reused from the previous block. That is
                    // harmless, because each brace block has its own scope.
                    var helppagedescdata = obj["m_pHelpPageString"];
                    tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpPageString = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(helppagedescdata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pHelpTable ERROR (StringTableElement): " + ex);
                        return;
                    });
                }
                
                // m_pHelpString
                {
                    var helpstring = obj["m_pHelpString"];
                    tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString = tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(helpstring, (ex) =>
                    {
                        // This text is identical to the m_pHelpPageString callback's text. A
                        // logged failure alone therefore does not show which of the two string
                        // sections failed.
                        Logger.LogError("LoadTable > m_pHelpTable ERROR (StringTableElement): " + ex);
                        return;
                    });
                }
            }
            catch (Exception ex)
            {
                // One catch covers all five sections. The error is logged and not rethrown.
                Logger.LogError("HelpTable Load ERR: " + ex);
            }
        }

    }
}
