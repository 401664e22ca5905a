/*
 * Loads item collection data from the XDT JSON and looks up the enchant condition that applies to
 * an inventory item. LoadTable fills the collection and category arrays of
 * tableContainer.m_pDefaultTables.m_pItemCollectionTable in that order. GetEnchantCondition reads
 * no collection data. Instead it reads the enchant condition data from the global
 * TableContainer.ms_tableContainer, so that table must already be loaded before it is called.
 */
using System;
using LitJson;
using Models;

namespace CustomXDT.Tables
{
    public static class ItemCollectionTable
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

                var obj = xdtJson["m_pItemCollectionTable"];

                // m_pCollectionData
                {
                    var collectiondata = obj["m_pCollectionData"];
                    // Collections are assigned before categories. An exception in the category
                    // block leaves the new collections in place.
                    tableContainer.m_pDefaultTables.m_pItemCollectionTable.m_pCollectionData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemCollectionElement>(collectiondata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pItemCollectionTable ERROR (ItemCollectionElement): " + ex);
                        return;
                    });
                }

                // m_pCategoryData
                {
                    var categorydata = obj["m_pCategoryData"];
                    tableContainer.m_pDefaultTables.m_pItemCollectionTable.m_pCategoryData = tableContainer.CustomXDTManager.LoadJsonDataToArray<ItemCollectionCategoryElement>(categorydata, (ex) =>
                    {
                        Logger.LogError("LoadTable > m_pItemCollectionTable ERROR (ItemCollectionCategoryElement): " + ex);
                        return;
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ItemCollectionTable Load ERR: " + ex);
            }
        }
        
        /// <summary>
        /// Returns the matching condition with the smallest LevelUntil. A condition matches when
        /// its ItemTypes include the item's equip location, its EnchantLevel equals the item's
        /// enchant level, and its LevelUntil is at least the item's minimum required level. Callers
        /// get null when no condition matches or when any step throws.
        /// </summary>
        public static EnchantConditionElement GetEnchantCondition(PlayerInventoryItem playerInventoryItem)
        {
            try
            {
                int itemType = playerInventoryItem.iTableData.m_iEquipLoc;
                int levelReq = playerInventoryItem.iTableData.m_iMinReqLev;

                int enchantLevel = Helpers.ItemHelper.GetEnchantLevel(playerInventoryItem.iOpt);

                // Enchant levels below 1 are raised to 1, so a +0 item is matched against the
                // level 1 conditions.
                if (enchantLevel < 1)
                    enchantLevel = 1; // +1 altı olmasın

                EnchantConditionElement selected = null;

                foreach (var cond in TableContainer.ms_tableContainer.m_pDefaultTables.m_pEnchantTable.m_pEnchantConditionData)
                {
                    // A condition without a type list can never match, so it is skipped rather
                    // than passed to Array.Exists.
                    if (cond.ItemTypes == null)
                        continue;

                    bool typeMatch = Array.Exists(cond.ItemTypes, t => t == itemType);

                    bool enchantMatch = cond.EnchantLevel == enchantLevel;

                    bool levelCheck = levelReq <= cond.LevelUntil;

                    if (typeMatch && enchantMatch && levelCheck)
                    {
                        // Example: an item with equip location 3, minimum required level 20 and
                        // enchant level 0, checked against type-3, level-1 conditions with
                        // LevelUntil 10, 30 and 50. The first fails because 20 > 10, so 30 is
                        // chosen over 50. On equal LevelUntil, the strict comparison keeps the
                        // earlier condition.
                        if (selected == null || cond.LevelUntil < selected.LevelUntil)
                            selected = cond;
                    }
                }
                Logger.LogWarning($"Selected MaterialGroupID: {selected.MaterialGroupID} ItemType: {itemType}");
                return selected;
            }
            catch (Exception ex)
            {
                // Any exception becomes a null result after a log line, so callers have to handle
                // null.
                Logger.LogError("GetEnchantGroup ERR: " + ex);
                return null;
            }
        }
    }
}
