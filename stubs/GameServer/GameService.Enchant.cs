// The smith's enchanting: an item raised a level with a material from the bag, for a fee.
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameService
    {
        /// <summary>
        /// The item to enchant and at least one material in the bag, and the settings' fee: the item's enchant level
        /// (the low half of its option, the level plus one) goes up by one, each material used gives up one of its
        /// stack, the fee is paid. Anything else is answered with the failure reply.
        /// </summary>
        void ItemEnchant(Session s, sP_CL2FE_REQ_PC_ITEM_ENCHANT req)
        {
            Character c = s.Selected;
            System.Func<int, bool> holds = slot => slot >= 0 && slot < InvenSlots && c.Inven[slot].iID != 0;
            var materials = new List<int>();
            foreach (int slot in new[] { req.iWeaponMaterialItemSlot, req.iDefenceMaterialItemSlot }) if (holds(slot)) materials.Add(slot);
            if (!holds(req.iEnchantItemSlot) || materials.Count == 0 || materials.Contains(req.iEnchantItemSlot) || c.Taros < settings.EnchantTaros)
            {
                SendBare(s, (uint)Packets.PacketType.FE_PC_ITEM_ENCHANT_FAIL);
                return;
            }
            c.Taros -= settings.EnchantTaros;
            c.Inven[req.iEnchantItemSlot].iOpt = c.Inven[req.iEnchantItemSlot].iOpt & ~0xFFFF | (c.Inven[req.iEnchantItemSlot].iOpt & 0xFFFF) + 1;
            foreach (int slot in materials) if (--c.Inven[slot].iOpt == 0) c.Inven[slot] = default(sItemBase);
            Send(s, (uint)Packets.PacketType.FE_PC_ITEM_ENCHANT_SUCC, new sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC
            {
                iSuccessFlag = 1,
                iCandy = c.Taros,
                iEnchantItemSlot = req.iEnchantItemSlot,
                sEnchantItem = c.Inven[req.iEnchantItemSlot],
                iWeaponMaterialItemSlot = materials.Contains(req.iWeaponMaterialItemSlot) ? req.iWeaponMaterialItemSlot : -1,
                sWeaponMaterialItem = req.iWeaponMaterialItemSlot >= 0 && req.iWeaponMaterialItemSlot < InvenSlots ? c.Inven[req.iWeaponMaterialItemSlot] : default(sItemBase),
                iDefenceMaterialItemSlot = materials.Contains(req.iDefenceMaterialItemSlot) ? req.iDefenceMaterialItemSlot : -1,
                sDefenceMaterialItem = req.iDefenceMaterialItemSlot >= 0 && req.iDefenceMaterialItemSlot < InvenSlots ? c.Inven[req.iDefenceMaterialItemSlot] : default(sItemBase),
                iCashItemSlot1 = -1,
                iCashItemSlot2 = -1,
            });
        }

        /// <summary>The enter reply's quest flags: each cleared mission n as bit n - 1.</summary>
        static long[] QuestFlags(Character c)
        {
            var flags = new long[32];
            foreach (int mission in c.ClearedMissions) flags[(mission - 1) / 64] |= 1L << (mission - 1) % 64;
            return flags;
        }
    }
}
