/*
 * Holds an optional list of dyeable items read from the XDT JSON and answers lookups by item type
 * and item ID. LoadTable replaces the shared static Items array only when the source table is
 * present. Otherwise Items keeps what it had, which at start is an empty array. Get and IsDyeable
 * scan that array, so they can be called before any load and then simply find nothing.
 */
using System;
using LitJson;
using UnityEngine;

namespace CustomXDT.Tables
{
    public class DyeableItemElement
    {
        public int m_iItemType;
        public int m_iItemID;
        public string m_strDyeTexture = "";
    }

    public static class DyeableItemTable
    {
        /// <summary>
        /// Starts as an empty array rather than null, so Get can loop over it before LoadTable has
        /// run.
        /// </summary>
        public static DyeableItemElement[] Items = new DyeableItemElement[0];

        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            // With no asset loaded the method returns here, and Items is left exactly as it was.
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("DyeableItemTable LoadTable() XDTAsset == null");
                return;
            }

            try
            {
                // Eski XDT'lerde bu tablo olmayabilir — sorun degil.
                if (xdtJson == null || !xdtJson.ContainsKey("m_pDyeableItemTable"))
                {
                    Logger.LogWarning("DyeableItemTable: m_pDyeableItemTable yok (xdt eski olabilir)");
                    return;
                }
                var obj = xdtJson["m_pDyeableItemTable"]["m_pDyeableData"];
                Items = tableContainer.CustomXDTManager.LoadJsonDataToArray<DyeableItemElement>(obj, (ex) =>
                {
                    Logger.LogError("LoadTable > m_pDyeableItemTable ERROR (DyeableItemElement): " + ex);
                    return;
                });
                Logger.LogWarning($"DyeableItemTable: {Items.Length} boyanabilir item yuklendi");
            }
            catch (Exception ex)
            {
                Logger.LogError("DyeableItemTable Load ERR: " + ex);
            }
        }

        public static DyeableItemElement Get(int itemType, int itemId)
        {
            // This is a linear scan that skips null slots. If two entries share a type/ID pair,
            // the first one in array order is returned.
            for (int i = 0; i < Items.Length; i++)
            {
                var e = Items[i];
                if (e != null && e.m_iItemType == itemType && e.m_iItemID == itemId)
                    return e;
            }
            return null;
        }

        public static bool IsDyeable(int itemType, int itemId)
        {
            return Get(itemType, itemId) != null;
        }
    }
}
