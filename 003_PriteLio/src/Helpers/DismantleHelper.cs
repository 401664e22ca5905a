/*
 * Decides which inventory items can go into the break slots and estimates the chance and cost of
 * breaking them, for three kinds of item: wearable gear, enchant materials and chest crates.
 * Materials and crates each sit on a ladder that is built lazily from the game tables on first use
 * and then kept in static fields. The material ladder comes from enchant conditions and groups,
 * and the crate ladder comes from chest item names and comments. GetStageMode and CanBreak sort
 * and vet a single item, and GetBreakCost prices it. PlanStack takes the whole staged array and
 * hands it to PlanMaterials or PlanCrates, which split units into tries of two to five and report
 * the lowest per-try percent.
 */
namespace Helpers
{
    using System;
    using System.Collections.Generic;
    using Models;
    using UnityEngine;
    using static InventoryManagerScript;

    public static class DismantleHelper
    {
        /// <summary>
        /// Matches the four inventory slot types FIRST_SLOT_TYPE through LAST_SLOT_TYPE.
        /// </summary>
        public const int SLOT_COUNT = 4;

        // inventory slot types of the stage slots.
        public const int FIRST_SLOT_TYPE = 26;
        public const int LAST_SLOT_TYPE = 29;

        /// <summary>
        /// Inclusive on both ends, so exactly the slot types 26, 27, 28 and 29 pass.
        /// </summary>
        public static bool IsBreakSlotType(int slotType)
        {
            return slotType >= FIRST_SLOT_TYPE && slotType <= LAST_SLOT_TYPE;
        }

        // wearable gear. Cash items of these types are refused in CanBreak.
        public static bool IsBreakableType(sItemType itemType)
        {
            // Any other type, General and Chest included, gives false; GetStageMode tests
            // materials and crates before this check.
            return itemType == sItemType.eItemType_Weapon
                || itemType == sItemType.eItemType_UpperBody
                || itemType == sItemType.eItemType_LowerBody
                || itemType == sItemType.eItemType_Foot;
        }

        // ------------------------------------------------------------------
        // Enchant materials.
        // ------------------------------------------------------------------
        public const int MATERIAL_MIN_COUNT = 2;

        /// <summary>
        /// Largest number of units one try consumes; both planners split stacks into groups of at
        /// most this many, and at 5 units the per-unit chance reaches about 90%.
        /// </summary>
        public const int MATERIAL_MAX_CHANCE_COUNT = 5;

        // cost per bracket rank, the floor of a gear break cost.
        public const int BRACKET_COST_FLOOR = 300;

        // eItemType_General material ladders, one per needed-material chain.
        private class Rung
        {
            public int nextID;  // the next material up, itself at the top
            /// <summary>
            /// Used as the cost multiplier (bracket * 5 per unit) and to group materials by target
            /// bracket in GetUpgradeChoices.
            /// </summary>
            public int bracket; // LevelUntil of the bracket the rung starts at
        }

        /// <summary>
        /// Keyed by material item ID and null until BuildLadder first runs; once assigned it is
        /// never rebuilt, so if the tables were missing or threw, it stays empty for the rest of
        /// the run and every GetRung returns null.
        /// </summary>
        private static Dictionary<int, Rung> ladder;

        // LevelUntil thresholds, sorted ascending.
        private static List<int> bracketLevels;

        /// <summary>
        /// One-time lazy initializer called from GetRung and GetBracketRank; any reader of ladder
        /// or bracketLevels must pass through one of those first.
        /// </summary>
        private static void BuildLadder()
        {
            if (ladder != null) return;

            // Both collections are assigned before the try, so the null check above stops every
            // later call even after a failed build.
            ladder = new Dictionary<int, Rung>();
            bracketLevels = new List<int>();
            try
            {
                var conditions = TableContainer.ms_tableContainer.m_pDefaultTables.m_pEnchantTable.m_pEnchantConditionData;
                var enchantTable = (EnchantTableScript)TableContainer.GetTable(Enums.ItemTable.Enchant);
                // Missing tables leave both collections empty rather than null.
                if (conditions == null || enchantTable == null) return;

                // the brackets, from the tables instead of hard-coded.
                foreach (var cond in conditions)
                {
                    if (cond == null) continue;
                    // Only conditions that name a material group define a bracket, negative
                    // LevelUntil values are ignored, and Contains keeps each threshold once.
                    if (cond.MaterialGroupID <= 0) continue;
                    if (cond.LevelUntil < 0) continue;
                    if (!bracketLevels.Contains(cond.LevelUntil)) bracketLevels.Add(cond.LevelUntil);
                }
                // Ascending order matters: GetBracketRank returns the first threshold not below a
                // level, and the chains below are read from low to high.
                bracketLevels.Sort();

                // one ladder per needed-material chain, not merged into a
                // single combined ladder.
                var ids1 = new List<int>();
                var lvls1 = new List<int>();
                var ids2 = new List<int>();
                var lvls2 = new List<int>();
                foreach (var bracket in bracketLevels)
                {
                    // For each bracket, the first positive MaterialNeededID_1 and
                    // MaterialNeededID_2 found among its conditions' enchant groups win; later
                    // conditions at the same threshold are ignored.
                    int need1 = 0, need2 = 0;
                    foreach (var cond in conditions)
                    {
                        if (cond == null || cond.LevelUntil != bracket || cond.MaterialGroupID <= 0) continue;
                        var egroup = enchantTable.GetEnchantGroup(cond.MaterialGroupID);
                        if (egroup == null) continue;
                        if (need1 == 0 && egroup.MaterialNeededID_1 > 0) need1 = egroup.MaterialNeededID_1;
                        if (need2 == 0 && egroup.MaterialNeededID_2 > 0) need2 = egroup.MaterialNeededID_2;
                    }

                    // Consecutive brackets needing the same material collapse into one rung that
                    // keeps the lowest bracket: needs A, A, B at thresholds 10, 20, 30 give ids1
                    // [A, B] and lvls1 [10, 30].
                    if (need1 > 0 && (ids1.Count == 0 || ids1[ids1.Count - 1] != need1))
                    {
                        ids1.Add(need1);
                        lvls1.Add(bracket);
                    }

                    if (need2 > 0 && (ids2.Count == 0 || ids2[ids2.Count - 1] != need2))
                    {
                        ids2.Add(need2);
                        lvls2.Add(bracket);
                    }
                }

                AddChain(ids1, lvls1);
                // Chain 2 is written after chain 1, so an ID present in both chains keeps the rung
                // from chain 2.
                AddChain(ids2, lvls2);
            }
            catch (Exception e)
            {
                // The entries added before the exception stay in place, and the build is not
                // retried.
                Logger.LogError("DismantleHelper BuildLadder ERR: " + e);
            }
        }

        /// <summary>
        /// Each ID points to the ID after it and the last points to itself, which is how
        /// GetUpgradeChoices detects the top; writes by key overwrite, so an ID that recurs later
        /// in a chain keeps its last position.
        /// </summary>
        private static void AddChain(List<int> chain, List<int> brackets)
        {
            for (var i = 0; i < chain.Count; i++)
            {
                var rung = new Rung();
                rung.nextID = (i + 1 < chain.Count) ? chain[i + 1] : chain[i];
                rung.bracket = brackets[i];
                ladder[chain[i]] = rung;
            }
        }

        /// <summary>
        /// Returns null for IDs on neither chain, which IsEnchantMaterial and GetBreakCost treat as
        /// not a material.
        /// </summary>
        private static Rung GetRung(int itemID)
        {
            BuildLadder();
            Rung rung;
            return (ladder.TryGetValue(itemID, out rung)) ? rung : null;
        }

        // rank of an item level's bracket; past the last threshold, the last rank.
        public static int GetBracketRank(int itemLevel)
        {
            // Example with thresholds [10, 20, 30]: level 10 gives rank 0, level 15 gives 1, and
            // level 45 passes all three and gets rank 2.
            BuildLadder();
            // With no brackets every level is rank 0, so the gear cost floor in GetBreakCost drops
            // to zero.
            if (bracketLevels == null || bracketLevels.Count == 0) return 0;
            for (var rank = 0; rank < bracketLevels.Count; rank++)
            {
                if (bracketLevels[rank] >= itemLevel) return rank;
            }
            return bracketLevels.Count - 1;
        }

        public static bool IsEnchantMaterial(PlayerInventoryItem item)
        {
            if (item == null || item.iID <= 0) return false;
            // only eItemType_General items can be materials.
            if (item.ItemType != sItemType.eItemType_General) return false;
            // Being a General item is not enough: the ID must appear as a needed material of some
            // enchant group at a bracket.
            return GetRung(item.iID) != null;
        }

        // ------------------------------------------------------------------
        // Reward crates: chest items named "<level>Lv CRATE", ranked by the
        // comment text. Runs of consecutive ids form a family.
        // ------------------------------------------------------------------
        private static readonly string[] CRATE_RANK_NAMES = new string[] { "STANDARD", "SPECIAL", "SOOPER", "SOOPER DOOPER" };

        /// <summary>
        /// nextID 0 means no upgrade target, family is the index of the ID run from
        /// BuildCrateLadder counted from 0 in table order, and rank indexes CRATE_RANK_NAMES.
        /// </summary>
        private class CrateRung
        {
            public int level;
            public int rank;
            public int nextID;
            public int family;
        }

        /// <summary>
        /// Null until a build succeeds; unlike ladder it is assigned only at the end, so a failed
        /// or table-less build is tried again on the next lookup.
        /// </summary>
        private static Dictionary<int, CrateRung> crateLadder;
        /// <summary>
        /// Per-crate minimum that GetCrateUnitCost uses when half the chest price is lower.
        /// </summary>
        public const int CRATE_COST_FLOOR = 60;

        private const string CRATE_NAME_SUFFIX = "Lv CRATE";

        /// <summary>
        /// Highest target crate level allowed while IsInFutureZone holds; GetCrateTargetRefusal
        /// returns 13 above it.
        /// </summary>
        public const int FUTURE_CRATE_LEVEL = 4;

        /// <summary>
        /// Serves both as the per-unit chance and, in CrateWeight, as the value of one crate
        /// relative to the rank above it.
        /// </summary>
        public const float CRATE_STEP_WEIGHT = 0.17999999f;

        // rank from the crate's comment text, -1 when unknown.
        private static int CrateRankOf(string comment)
        {
            if (comment == null) return -1;
            // The match is exact and case-sensitive, so "SOOPER DOOPER" is rank 3 while "Sooper"
            // or a trailing space gives -1, which LinkCrateFamily leaves off the ladder.
            for (var i = 0; i < CRATE_RANK_NAMES.Length; i++)
            {
                if (comment == CRATE_RANK_NAMES[i]) return i;
            }
            return -1;
        }

        // "300Lv CRATE" -> 300. Anything else before the suffix is refused.
        private static bool ParseCrateLevel(string name, out int level)
        {
            level = 0;
            // The name must be longer than the suffix, so "Lv CRATE" alone fails; "0Lv CRATE"
            // parses but is refused by the level > 0 check.
            if (name == null || name.Length <= CRATE_NAME_SUFFIX.Length) return false;
            if (!name.EndsWith(CRATE_NAME_SUFFIX)) return false;

            var digits = name.Length - CRATE_NAME_SUFFIX.Length;
            // Every character before the suffix must be a digit, so signs and spaces fail before
            // int.Parse runs.
            for (var i = 0; i < digits; i++)
            {
                if (name[i] < '0' || name[i] > '9') return false;
            }

            level = int.Parse(name.Substring(0, digits));
            return level > 0;
        }

        private static ChestItemTableScript GetChestTable()
        {
            // The as cast gives null when the table is of another type, and callers treat that as
            // no crates.
            return TableContainer.GetItemTable(sItemType.eItemType_Chest) as ChestItemTableScript;
        }

        // links the crates of one id run into a family.
        private static void LinkCrateFamily(Dictionary<int, CrateRung> built, List<int> ids, List<int> levels, List<int> ranks, int from, int to, int familyID)
        {
            // order the members by level then rank and read them upward.
            var order = new List<int>();
            for (var i = from; i < to; i++)
            {
                if (ranks[i] < 0) continue; // no known rank
                // A crate with an unknown rank gets no rung at all, so IsLadderCrate is false for
                // it.
                var at = order.Count;
                // Insertion sort by (level, rank): an entry moves left past those that sort after
                // it and stops at the first one with a lower level, or with the same level and a
                // rank not above its own, so equal keys keep table order.
                while (at > 0)
                {
                    var other = order[at - 1];
                    if (levels[other] < levels[i]) break;
                    if (levels[other] == levels[i] && ranks[other] <= ranks[i]) break;
                    at--;
                }
                order.Insert(at, i);
            }

            for (var k = 0; k < order.Count; k++)
            {
                var i = order[k];
                var rung = new CrateRung();
                rung.level = levels[i];
                rung.rank = ranks[i];
                rung.family = familyID;
                rung.nextID = 0;

                // no next rung at the top of the family or past a level gap.
                if (k + 1 < order.Count)
                {
                    var next = order[k + 1];
                    // Example: a family of 1 STANDARD, 1 SPECIAL, 2 STANDARD and 4 STANDARD links
                    // 1 STANDARD to 1 SPECIAL and 1 SPECIAL to 2 STANDARD; 2 STANDARD gets 0
                    // because level 4 skips 3, and 4 STANDARD gets 0 as the top.
                    if (levels[next] == levels[i] || levels[next] == levels[i] + 1) rung.nextID = ids[next];
                }

                // Keyed by item number; if the same number turns up twice, the later write wins.
                built[ids[i]] = rung;
            }
        }

        private static void BuildCrateLadder()
        {
            if (crateLadder != null) return;
            try
            {
                var chest = GetChestTable();
                // crateLadder stays null here, so the next lookup scans again.
                if (chest == null || chest.m_pItemData == null || chest.m_pItemStringData == null) return;

                var built = new Dictionary<int, CrateRung>();
                var ids = new List<int>();
                var levels = new List<int>();
                var ranks = new List<int>();
                for (var i = 0; i < chest.m_pItemData.Length; i++)
                {
                    var staticRow = chest.m_pItemData[i];
                    if (staticRow == null) continue;
                    var nameNo = staticRow.m_iItemName;
                    // m_iItemName is an index into the string table, and rows whose index falls
                    // outside it are skipped.
                    if (nameNo < 0 || nameNo >= chest.m_pItemStringData.Length) continue;
                    var name = chest.m_pItemStringData[nameNo];
                    if (name == null) continue;
                    var level = 0;
                    if (!ParseCrateLevel(name.m_strName, out level)) continue;
                    ids.Add(staticRow.m_iItemNumber);
                    levels.Add(level);
                    // An unranked crate is still recorded, so it stays in its ID run and keeps the
                    // numbering consecutive; LinkCrateFamily drops it later.
                    ranks.Add(CrateRankOf(name.m_strComment));
                }

                var from = 0;
                var family = 0;
                while (from < ids.Count)
                {
                    // A run grows while item numbers rise by exactly one and levels do not fall:
                    // numbers 100, 101, 102 at levels 1, 1, 2 form one family, while a jump to 105
                    // or a drop back to level 1 starts a new one.
                    var to = from + 1;
                    while (to < ids.Count && ids[to] == ids[to - 1] + 1 && levels[to] >= levels[to - 1]) to++;
                    LinkCrateFamily(built, ids, levels, ranks, from, to, family);
                    // Every run gets a family number, including a run whose crates all lack a
                    // rank.
                    family++;
                    from = to;
                }

                crateLadder = built;
            }
            catch (Exception e)
            {
                Logger.LogError("DismantleHelper BuildCrateLadder ERR: " + e);
            }
        }

        private static CrateRung GetCrateRung(int itemID)
        {
            // Every crate query passes through here, so the first call triggers the table scan.
            BuildCrateLadder();
            if (crateLadder == null) return null;
            CrateRung r;
            return crateLadder.TryGetValue(itemID, out r) ? r : null;
        }

        // 0 for anything that is not a "Lv CRATE".
        public static int GetCrateLevel(int itemID)
        {
            var r = GetCrateRung(itemID);
            return (r != null) ? r.level : 0;
        }

        public static int GetCrateRank(int itemID)
        {
            var r = GetCrateRung(itemID);
            // -1 when the ID has no rung; a ladder crate always has a rank from 0 to 3 because
            // unranked crates are never linked.
            return (r != null) ? r.rank : -1;
        }

        // -1 for anything that is not a "Lv CRATE".
        public static int GetCrateFamily(int itemID)
        {
            var r = GetCrateRung(itemID);
            return (r != null) ? r.family : -1;
        }

        public static bool CratesStackTogether(int itemA, int itemB)
        {
            // Rank is not compared, so a STANDARD and a SOOPER of the same level and family stack,
            // while an ID without a rung never stacks with anything.
            var a = GetCrateRung(itemA);
            var b = GetCrateRung(itemB);
            if (a == null || b == null) return false;
            // same level and same family only.
            return a.level == b.level && a.family == b.family;
        }

        // weight of one crate in units of the top rank staged.
        public static float CrateWeight(int topRank, int rank)
        {
            // The weight is CRATE_STEP_WEIGHT raised to the rank gap: with topRank 2 a rank 1
            // crate weighs about 0.18 and a rank 0 crate about 0.0324, and a rank at or above
            // topRank weighs 1.
            var weight = 1f;
            for (var k = rank; k < topRank; k++) weight *= CRATE_STEP_WEIGHT;
            return weight;
        }

        // CRATE_STEP_WEIGHT per unit, capped at 90%; nothing below two units.
        public static float GetCrateChance(float units)
        {
            // Example: 3 units give 0.54, 5 units give about 0.9, and 1.5 units give 0.
            if (units < 2f) return 0f;
            return Mathf.Min(0.9f, CRATE_STEP_WEIGHT * units);
        }

        // the next crate up, 0 at the top.
        public static int GetCrateTarget(int itemID)
        {
            var r = GetCrateRung(itemID);
            return (r != null) ? r.nextID : 0;
        }

        /// <summary>
        /// A negative cap switches off every cap check below.
        /// </summary>
        private static int ContentLevelCap { get { return WorldDataContainer.ContentLevelCap; } }

        // whether the camera reports a zone that is not a pay zone.
        public static bool IsInFutureZone()
        {
            try
            {
                // No main camera, or no cnPlayerCamera on it, counts as not in the zone;
                // exceptions are logged and also give false.
                if (Camera.main == null) return false;
                var zone = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
                return zone != null && !zone.IsPayZone;
            }
            catch (Exception e)
            {
                Logger.LogError("DismantleHelper IsInFutureZone ERR: " + e);
                return false;
            }
        }

        // a crate past the server's level cap cannot be broken.
        public static bool IsCrateOverCap(int itemID)
        {
            // A non-crate has level 0, so it is never over a non-negative cap.
            var cap = ContentLevelCap;
            return cap >= 0 && GetCrateLevel(itemID) > cap;
        }

        // the reason a crate break is refused, 0 while it is allowed:
        // 12 the crate or its target is past this server's level cap
        // 13 the target is above FUTURE_CRATE_LEVEL in the future zone
        public static int GetCrateTargetRefusal(int itemID)
        {
            // The crate's own cap is checked first, so a crate over the cap reports 12 even at its
            // family top; a top crate under the cap reports 0 here and is caught as atLadderTop in
            // PlanCrates.
            if (IsCrateOverCap(itemID)) return 12;
            var target = GetCrateTarget(itemID);
            if (target == 0) return 0;
            var targetLevel = GetCrateLevel(target);
            var cap = ContentLevelCap;
            if (cap >= 0 && targetLevel > cap) return 12;
            // Example: a level 5 target is refused with 13 only while IsInFutureZone returns true;
            // at level 4 or below the zone is not checked.
            if (targetLevel > FUTURE_CRATE_LEVEL && IsInFutureZone()) return 13;
            return 0;
        }

        // a chest item on the crate ladder; time-limited ones are not.
        public static bool IsLadderCrate(PlayerInventoryItem item)
        {
            if (item == null || item.iID <= 0) return false;
            if (item.ItemType != sItemType.eItemType_Chest) return false;
            // Any nonzero time limit excludes the chest, even when its ID is on the ladder.
            if (item.iTimeLimit != 0) return false;
            return GetCrateRung(item.iID) != null;
        }

        /// <summary>
        /// Materials and ladder crates are the two kinds whose cost and plan scale with
        /// GetMaterialCount; gear is priced per item.
        /// </summary>
        public static bool IsStakedByAmount(PlayerInventoryItem item)
        {
            return IsEnchantMaterial(item) || IsLadderCrate(item);
        }

        // ------------------------------------------------------------------
        // which ladder a staged slot runs: 0 gear breakdown, 1 enchant
        // material, 2 ladder crate, -1 none.
        // ------------------------------------------------------------------
        public static int GetStageMode(PlayerInventoryItem item)
        {
            // A material must be General and a crate must be Chest, so at most one of the first
            // two checks can hold.
            if (IsEnchantMaterial(item)) return 1;
            if (IsLadderCrate(item)) return 2;
            if (item != null && item.iID > 0 && IsBreakableType(item.ItemType)) return 0;
            return -1;
        }

        // ------------------------------------------------------------------
        // cost.
        // ------------------------------------------------------------------

        // the chest table's item price.
        private static int GetCratePrice(int itemID)
        {
            try
            {
                var chest = GetChestTable();
                if (chest == null || chest.m_pItemData == null) return 0;
                // The price row is found by using itemID directly as the index into m_pItemData,
                // not by matching m_iItemNumber; an index outside the array gives price 0.
                if (itemID < 0 || itemID >= chest.m_pItemData.Length) return 0;
                var staticRow = chest.m_pItemData[itemID];
                return (staticRow != null) ? staticRow.m_iItemPrice : 0;
            }
            catch (Exception e)
            {
                Logger.LogError("DismantleHelper GetCratePrice ERR: " + e);
                return 0;
            }
        }

        // CRATE_STEP_WEIGHT per unit, capped at 90%; nothing below the minimum.
        public static float GetUpgradeChance(int count)
        {
            // Example: 1 unit gives 0, 3 units 0.54, and 5 or more about 0.9, the same curve as
            // GetCrateChance but for whole counts.
            if (count < MATERIAL_MIN_COUNT) return 0f;
            return Mathf.Min(0.9f, CRATE_STEP_WEIGHT * count);
        }

        // the unit count of a stack, at least one.
        public static int GetMaterialCount(PlayerInventoryItem item)
        {
            if (item == null) return 0;
            // An iOpt of 0 or less still counts as one unit; GetEnchantLevel reads the same field
            // through its low 16 bits.
            return Mathf.Max(1, item.iOpt);
        }

        // whether an item may be staged; reason holds the refusal text.
        public static bool CanBreak(PlayerInventoryItem item, out string reason)
        {
            // An empty reason with a false result is a silent refusal: a null item, an item no
            // stage mode accepts, or a slot type other than 0 or 1.
            reason = "";
            if (item == null || item.iID <= 0) return false;

            if (GetStageMode(item) < 0) return false;

            if (item.iSlotType != 1)
            {
                if (item.iSlotType == 0) reason = TextManager.GetStr("Take it off first.");
                return false;
            }
            // The checks run as lock, then cash, then cap, so an item that fails several of them
            // shows only the first reason.
            if (LockManager.IsLocked(item))
            {
                reason = TextManager.GetStr("This item is locked.");
                return false;
            }
            if (IsCashItem(item))
            {
                reason = TextManager.GetStr("This item can't be broken down.");
                return false;
            }
            // a crate above this server's level cap.
            if (IsLadderCrate(item) && IsCrateOverCap(item.iID))
            {
                reason = TextManager.GetStr("That crate is above this server's level limit.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Overload for callers that need only the yes or no answer.
        /// </summary>
        public static bool CanBreak(PlayerInventoryItem item)
        {
            string r;
            return CanBreak(item, out r);
        }

        public static bool IsCashItem(PlayerInventoryItem item)
        {
            // m_iCashAble comes from the item's table element; an item without one is not cash.
            var ElementClass = GetElement(item);
            return ElementClass != null && ElementClass.m_iCashAble > 0;
        }

        // 0 is a plain item, +1 is +0.
        public static int GetEnchantLevel(PlayerInventoryItem item)
        {
            if (item == null) return 0;
            // Example: low 16 bits of 0 or 1 give 0 and 5 gives +4; the upper 16 bits are ignored.
            var raw = item.iOpt & 0xFFFF;
            return (raw > 1) ? raw - 1 : 0;
        }

        // the item's minimum required level.
        public static int GetItemLevel(PlayerInventoryItem item)
        {
            var ElementClass = GetElement(item);
            return (ElementClass != null) ? ElementClass.m_iMinReqLev : 0;
        }

        public static int GetBreakCost(PlayerInventoryItem item)
        {
            if (item == null || item.iID <= 0) return 0;
            // Materials are priced first, then crates, then gear, and an item matching none costs
            // 0; a material of bracket 40 with a stack of 3 costs 40 * 5 * 3 = 600.
            var rung = GetRung(item.iID);
            // a material costs bracket * 5 per unit of its stack.
            if (rung != null && item.ItemType == sItemType.eItemType_General) return rung.bracket * 5 * GetMaterialCount(item);
            // a crate costs its unit cost per unit of its stack.
            if (IsLadderCrate(item)) return GetCrateUnitCost(item.iID) * GetMaterialCount(item);
            if (!IsBreakableType(item.ItemType)) return 0;

            // Example: level 25 at +2 gives 25 * 30 + 2 * 112 = 974; with thresholds [10, 20, 30]
            // the rank is 2 and the floor is 600, so 974 is charged.
            var level = GetItemLevel(item);
            // 30 per item level, 112 per enchant level.
            var formula = level * 30 + GetEnchantLevel(item) * 112;
            // never below the floor of the level's bracket rank.
            var floored = GetBracketRank(level) * 300;
            return Mathf.Max(formula, floored);
        }

        // ------------------------------------------------------------------
        // Estimate of the chance and cost of a staged set.
        // ------------------------------------------------------------------
        public class MaterialPlan
        {
            /// <summary>
            /// Every unit of every accepted slot, including units that are never rolled.
            /// </summary>
            public int stakedUnits;
            /// <summary>
            /// Units actually consumed by tries; cost is summed over these.
            /// </summary>
            public int rolledUnits;
            /// <summary>
            /// Number of rolls, each taking two to five units, or weight units for crates.
            /// </summary>
            public int tries;
            /// <summary>
            /// Lowest rounded per-try percent; 0 when no try is made.
            /// </summary>
            public int minPercent;
            public int cost;
            /// <summary>
            /// Set when a material ID has fewer than two units, or when the crate weight never
            /// reaches two.
            /// </summary>
            public bool belowMinimum;
            /// <summary>
            /// Set when a staged material, or the top staged crate, has nothing to upgrade into.
            /// </summary>
            public bool atLadderTop;

            // crate break, not material fusion.
            public bool crates;
            public int refusal; // crate refusal code 12/13; 0 elsewhere
            public bool mixedSet; // different {level,family}s
        }

        // the first crate or material staged decides which plan is made.
        public static MaterialPlan PlanStack(PlayerInventoryItem[] staged)
        {
            // The first crate or material found in slot order decides the plan; with only gear or
            // empty slots an all-zero plan comes back.
            for (var i = 0; i < staged.Length; i++)
            {
                if (staged[i] == null) continue;
                if (IsLadderCrate(staged[i])) return PlanCrates(staged);
                if (IsEnchantMaterial(staged[i])) return PlanMaterials(staged);
            }
            return new MaterialPlan();
        }

        private static MaterialPlan PlanMaterials(PlayerInventoryItem[] staged)
        {
            var plan = new MaterialPlan();
            // Starting at 100 ensures that the first try's percent replaces it.
            plan.minPercent = 100;

            // merge per ID: a count split across two slots is still one.
            var counts = new Dictionary<int, int>();
            for (var i = 0; i < staged.Length; i++)
            {
                var item = staged[i];
                if (item == null || !IsEnchantMaterial(item)) continue;
                var amount = GetMaterialCount(item);
                // stakedUnits counts every material, even IDs that are later flagged as below the
                // minimum or at the top.
                plan.stakedUnits += amount;
                int current;
                if (counts.TryGetValue(item.iID, out current))
                    counts[item.iID] = current + amount;
                else
                    counts[item.iID] = amount;
            }

            if (counts.Count == 0)
            {
                // nothing staged, no figure.
                plan.minPercent = 0;
                return plan;
            }

            foreach (var pair in counts)
            {
                // A flag does not stop the plan: the other IDs are still rolled and priced.
                if (pair.Value < MATERIAL_MIN_COUNT)
                {
                    plan.belowMinimum = true;
                    continue;
                }
                if (GetUpgradeChoices(pair.Key) == 0)
                {
                    plan.atLadderTop = true;
                    continue;
                }

                // a leftover single unit is never consumed (min is two); the
                // cost math ignores it.
                var remainder = pair.Value % MATERIAL_MAX_CHANCE_COUNT;
                // Only a remainder of exactly 1 is dropped: 11 units give remainder 1 and 10 used,
                // 7 units give remainder 2 and all 7 used, and 6 units give 5 used.
                var used = (remainder > 0 && remainder < MATERIAL_MIN_COUNT)
                    ? pair.Value - remainder : pair.Value;

                plan.rolledUnits += used;
                var rung = GetRung(pair.Key);
                // Example: bracket 40 with 10 used units costs 40 * 5 * 10 = 2000.
                if (rung != null) plan.cost += rung.bracket * 5 * used;

                var left = used;
                // Groups of five come first and the rest last: 7 units make tries of 5 (90%) and 2
                // (36%), so minPercent ends at 36.
                while (left >= MATERIAL_MIN_COUNT)
                {
                    var units = Mathf.Min(left, MATERIAL_MAX_CHANCE_COUNT);
                    left -= units;
                    plan.tries++;
                    var percent = Mathf.RoundToInt(GetUpgradeChance(units) * 100f);
                    if (percent < plan.minPercent) plan.minPercent = percent;
                }
            }

            // If every ID was flagged, no try ran, and the starting 100 is reset to 0.
            if (plan.tries == 0) plan.minPercent = 0;
            return plan;
        }

        // the staged crates are weighed in units of the top rank staged and
        // rolled in groups of up to five units per try.
        private static MaterialPlan PlanCrates(PlayerInventoryItem[] staged)
        {
            var plan = new MaterialPlan();
            plan.crates = true;
            plan.minPercent = 100;

            var family = -1;
            var level = -1;
            var topRank = -1;
            var topID = 0;
            // Both arrays run parallel to staged; ranks stays -1 for slots that are empty or hold
            // no ladder crate, and later loops use that to skip them.
            var counts = new int[staged.Length];
            var ranks = new int[staged.Length];

            for (var i = 0; i < staged.Length; i++)
            {
                ranks[i] = -1;
                var item = staged[i];
                if (item == null || !IsLadderCrate(item)) continue;
                var crateLevel = GetCrateLevel(item.iID);
                var crateFamily = GetCrateFamily(item.iID);
                // The first crate sets the reference level and family; any later mismatch sets
                // mixedSet, but the loop still totals stakedUnits.
                if (level < 0)
                {
                    level = crateLevel;
                    family = crateFamily;
                }
                else if (crateLevel != level || crateFamily != family)
                {
                    plan.mixedSet = true;
                }
                counts[i] = GetMaterialCount(item);
                ranks[i] = GetCrateRank(item.iID);
                plan.stakedUnits += counts[i];
                // Strict > keeps the first slot among equal top ranks, and that slot's ID decides
                // the target and the refusal.
                if (ranks[i] > topRank)
                {
                    topRank = ranks[i];
                    topID = item.iID;
                }
            }

            // topID 0 means no ladder crate was staged.
            if (topID == 0 || plan.mixedSet)
            {
                plan.minPercent = 0;
                return plan;
            }
            plan.refusal = GetCrateTargetRefusal(topID);
            if (plan.refusal != 0)
            {
                plan.minPercent = 0;
                return plan;
            }
            if (GetCrateTarget(topID) == 0)
            {
                // the family top.
                plan.atLadderTop = true;
                plan.minPercent = 0;
                return plan;
            }

            // Example with topRank 1: 3 SPECIAL and 10 STANDARD crates give 3 + 10 * 0.18 = 4.8
            // units, which is one try at about 86%.
            var units = 0f;
            for (var i = 0; i < staged.Length; i++)
            {
                if (ranks[i] < 0) continue;
                units += counts[i] * CrateWeight(topRank, ranks[i]);
            }

            var left = units;
            // The bound sits just under 2, so a weight total that should be exactly 2 but lands a
            // hair lower through float rounding still makes a try.
            while (left >= 1.9999f)
            {
                var unit = Mathf.Min(left, MATERIAL_MAX_CHANCE_COUNT);
                left -= unit;
                plan.tries++;
                var percent = Mathf.RoundToInt(GetCrateChance(unit) * 100f);
                if (percent < plan.minPercent) plan.minPercent = percent;
            }
            // A total weight under two rolls nothing and prices nothing.
            if (plan.tries == 0)
            {
                plan.belowMinimum = true;
                plan.minPercent = 0;
                return plan;
            }

            // the leftover weight is not rolled: take it off the lowest ranks
            // first, from the last slot back.
            var spend = left;
            // Whole crates are removed while the leftover covers their weight, lowest rank first
            // and, within a rank, from the last slot back; a leftover smaller than one crate stays
            // priced. At topRank 0 with 6 units there is one try of 5, a leftover of 1, one crate
            // removed and 5 priced.
            for (var rank = 0; rank <= topRank && spend > 0.0001f; rank++)
            {
                for (var i = staged.Length - 1; i >= 0 && spend > 0.0001f; i--)
                {
                    if (ranks[i] != rank) continue;
                    var weight = CrateWeight(topRank, rank);
                    // The 0.0001 tolerance lets a leftover equal to a weight, give or take float
                    // error, still remove that crate.
                    while (counts[i] > 0 && spend >= weight - 0.0001f) { counts[i]--; spend -= weight; }
                }
            }
            for (var i = 0; i < staged.Length; i++)
            {
                if (ranks[i] < 0) continue;
                plan.rolledUnits += counts[i];
                // staged[i] is non-null here because a rank of 0 or more was set only for ladder
                // crates.
                plan.cost += GetCrateUnitCost(staged[i].iID) * counts[i];
            }
            return plan;
        }

        private static int GetCrateUnitCost(int itemID)
        {
            // Example: price 500 gives 250 per crate; price 100 gives 50, raised to the floor of
            // 60, and a price of 0 also gives 60.
            var cost = GetCratePrice(itemID) / 2;
            return (cost > CRATE_COST_FLOOR) ? cost : CRATE_COST_FLOOR;
        }

        // the other materials of the target bracket; one when only the next
        // rung up exists, none at the top of the ladder.
        private static int GetUpgradeChoices(int fromID)
        {
            var mine = GetRung(fromID);
            if (mine == null) return 0;
            // At the top of a chain nextID is the ID itself, so up equals mine and the search uses
            // the ID's own bracket.
            var up = GetRung(mine.nextID);
            var bracket = (up != null) ? up.bracket : mine.bracket;

            var choices = 0;
            // Reads ladder directly, which works only because GetRung above has already run
            // BuildLadder.
            foreach (var pair in ladder)
            {
                if (pair.Value.bracket != bracket) continue;
                if (pair.Key == fromID) continue;
                choices++;
            }
            // When no other material shares the bracket but a next rung exists, that rung counts
            // as the single choice; at the top with no peers the result is 0, which PlanMaterials
            // reports as atLadderTop.
            if (choices == 0 && mine.nextID != fromID) choices = 1;
            return choices;
        }

        private static ItemElement GetElement(PlayerInventoryItem item)
        {
            if (item == null || item.iID <= 0) return null;
            // Null when the table data is not an ItemElement, which makes GetItemLevel 0 and
            // IsCashItem false.
            return item.iTableData as ItemElement;
        }
    }
}
