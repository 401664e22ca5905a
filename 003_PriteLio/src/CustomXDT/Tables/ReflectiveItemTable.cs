/*
 * Keeps an optional list of reflective items read from the XDT JSON, together with a dictionary
 * index for lookups by item type and item ID. LoadTable replaces Items and rebuilds the index from
 * it only when the source table is present. Get and IsReflective read only the index, never the
 * array, so the two must be kept in step.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace CustomXDT.Tables
{
    public class ReflectiveItemElement
    {
        public int m_iItemType;
        public int m_iItemID;
        public string m_strReflectTexture = "";
        public float m_fStrength = -1f;
        public float m_fGlow = -1f;
        public float m_fMask = -1f;
        public float m_fEnv = -1f;
        public float m_fFres = -1f;
        public float m_fLayer2 = -1f;
        public float m_fSpeed = -1f;
    }

    public static class ReflectiveItemTable
    {
        public static ReflectiveItemElement[] Items = new ReflectiveItemElement[0];

        /// <summary>
        /// Maps the combined key from KeyOf to an element. It is rebuilt on every successful load.
        /// </summary>
        private static Dictionary<int, ReflectiveItemElement> byKey =
            new Dictionary<int, ReflectiveItemElement>();

        private static int KeyOf(int itemType, int itemId)
        {
            // Example: type 2, ID 57 gives 2000057. Keys stay distinct only while itemId is
            // between 0 and 999999 and the product still fits in an int.
            return (itemType * 1000000) + itemId;
        }

        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("ReflectiveItemTable LoadTable() XDTAsset == null");
                return;
            }

            try
            {
                if (xdtJson == null || !xdtJson.ContainsKey("m_pReflectiveItemTable"))
                {
                    Logger.LogWarning("ReflectiveItemTable: m_pReflectiveItemTable missing (older xdt)");
                    return;
                }
                var obj = xdtJson["m_pReflectiveItemTable"]["m_pReflectiveData"];
                Items = tableContainer.CustomXDTManager.LoadJsonDataToArray<ReflectiveItemElement>(obj, (ex) =>
                {
                    Logger.LogError("LoadTable > m_pReflectiveItemTable ERROR (ReflectiveItemElement): " + ex);
                    return;
                });

                // A fresh dictionary is built rather than the old one being cleared. Entries from
                // an earlier load therefore never survive into the new index.
                byKey = new Dictionary<int, ReflectiveItemElement>(Items.Length);
                for (int i = 0; i < Items.Length; i++)
                {
                    var e = Items[i];
                    if (e == null) continue;
                    // Uses the indexer rather than Add. When two entries share a type/ID pair, the
                    // later one in array order overwrites the earlier and no exception is raised.
                    byKey[KeyOf(e.m_iItemType, e.m_iItemID)] = e;
                }
                Logger.LogWarning($"ReflectiveItemTable: {Items.Length} reflective items loaded");
            }
            catch (Exception ex)
            {
                Logger.LogError("ReflectiveItemTable Load ERR: " + ex);
            }
        }

        public static ReflectiveItemElement Get(int itemType, int itemId)
        {
            ReflectiveItemElement e;
            // Unknown keys give null. Before any load the dictionary is empty, so every lookup
            // gives null.
            return byKey.TryGetValue(KeyOf(itemType, itemId), out e) ? e : null;
        }

        public static bool IsReflective(int itemType, int itemId)
        {
            return Get(itemType, itemId) != null;
        }
    }
}
