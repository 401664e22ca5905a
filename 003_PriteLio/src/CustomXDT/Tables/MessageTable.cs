/*
 * Loads the message array from the XDT JSON into tableContainer.m_pDefaultTables.m_pMessageTable.
 * It goes through the XDT manager's LoadJsonDataToArray.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public static class MessageTable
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

                // Both keys are read without a presence check. A null xdtJson throws here, and the
                // catch logs it with the message array unchanged.
                var obj = xdtJson["m_pMessageTable"]["m_pMessageData"];
                tableContainer.m_pDefaultTables.m_pMessageTable.m_pMessageData = tableContainer.CustomXDTManager.LoadJsonDataToArray<MessageElement>(obj, (ex) =>
                {
                    Logger.LogError("LoadTable > m_pMessageTable ERROR (MessageElement): " + ex);
                    return;
                });
            }
            catch (Exception ex)
            {
                Logger.LogError("MessageTable Load ERR: " + ex);
            }
        }
    }
}
