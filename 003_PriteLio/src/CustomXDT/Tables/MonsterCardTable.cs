/*
 * Defines monster card records and keeps an optional list of them that is read from the XDT JSON
 * and looked up by card ID. LoadTable replaces the shared static Cards array only when the source
 * table exists. Otherwise Cards stays as it was, which at start is an empty array. GetCard scans
 * Cards and returns null for unknown IDs or before any load.
 */
using System;
using LitJson;

namespace CustomXDT.Tables
{
    public class MonsterCardElement
    {
        public int m_iCardID;
        public int m_iNpcType;
        public int m_iNpcLevel;
        public int m_iKillsRequired;
        public int m_iItemType;
        public int m_iItemID;
        public int m_iDropChance;
        public int m_iPointDamage;
        public int m_iGroupDamage;
        public int m_iDefense;
        public int m_iHealth;
    }

    public static class MonsterCardTable
    {
        /// <summary>
        /// Starts as an empty array rather than null, so GetCard can run safely before LoadTable.
        /// </summary>
        public static MonsterCardElement[] Cards = new MonsterCardElement[0];

        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {

            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                // With no asset loaded, the method returns and Cards is not changed.
                Logger.LogError($"MonsterCardTable LoadTable() XDTAsset == null");
                return;
            }

            try
            {
                // Eski XDT'lerde bu tablo olmayabilir -- sorun degil
                if (xdtJson == null || !xdtJson.ContainsKey("m_pMonsterCardTable"))
                {
                    Logger.LogWarning("MonsterCardTable: m_pMonsterCardTable yok (xdt eski olabilir)");
                    return;
                }
                var obj = xdtJson["m_pMonsterCardTable"]["m_pCardData"];
                Cards = tableContainer.CustomXDTManager.LoadJsonDataToArray<MonsterCardElement>(obj, (ex) =>
                {
                    Logger.LogError("LoadTable > m_pMonsterCardTable ERROR (MonsterCardElement): " + ex);
                    return;
                });
                // The count is taken from the array just assigned to Cards.
                Logger.LogWarning($"MonsterCardTable: {Cards.Length} kart yuklendi");
            }
            catch (Exception ex)
            {
                Logger.LogError("MonsterCardTable Load ERR: " + ex);
            }
        }

        public static MonsterCardElement GetCard(int cardId)
        {
            // This is a linear scan that skips null slots. When card IDs repeat, the first one in
            // array order is returned.
            for (int i = 0; i < Cards.Length; i++)
            {
                if (Cards[i] != null && Cards[i].m_iCardID == cardId)
                    return Cards[i];
            }
            return null;
        }
    }
}
