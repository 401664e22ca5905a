/*
 * Fills the vendor table's item array in the container's DefaultTables from the parsed JSON. It
 * converts the single m_pItemData sub-array to VendorItemElement entries through the XDT manager.
 */
using System;
using UnityEngine;
using LitJson;

namespace CustomXDT.Tables
{
    /// <summary>
    /// Table class which handles loading of the vendor item data table from DefaultTables
    /// </summary>
    public static class VendorTable
    {
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("VendorTable.LoadTable() XDTAsset == null");
                return;
            }

            try
            {
                // Indexes both levels in one expression, so a null xdtJson or a failing lookup
                // throws here, is logged by the catch, and leaves m_pItemData unchanged.
                JsonData vendorItemData = xdtJson["m_pVendorTable"]["m_pItemData"] as JsonData;
                tableContainer.m_pDefaultTables.m_pVendorTable.m_pItemData = tableContainer.CustomXDTManager.LoadJsonDataToArray<VendorItemElement>(vendorItemData, ex => Logger.LogError("VendorTable.LoadTable > m_pVendorTable ERROR (VendorItemElement): " + ex));
            }
            catch (Exception ex)
            {
                Logger.LogError("VendorTable Load ERR: " + ex);
            }
        }
    }
}
