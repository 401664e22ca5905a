// The combiner: two items of a kind from the bag made into one, with the look of the first and the stats of the second.
namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_ITEM_COMBINATION = 0x13000098;          // cnCombiMode sends it as a literal
        const uint FE2CL_REP_PC_ITEM_COMBINATION_SUCC = 0x31000116, FE2CL_REP_PC_ITEM_COMBINATION_FAIL = 0x31000117;

        /// <summary>
        /// Two different bag slots holding items of one kind, and the settings' fee in taros (error 1 when the player
        /// has less): the stats item takes the look item's id as its combination (the high half of its option) and its
        /// place; the stats item's slot is emptied.
        /// </summary>
        void ItemCombination(Session s, sP_CL2FE_REQ_PC_ITEM_COMBINATION req)
        {
            Character c = s.Selected;
            bool inBag = req.iCostumeItemSlot >= 0 && req.iCostumeItemSlot < InvenSlots && req.iStatItemSlot >= 0 && req.iStatItemSlot < InvenSlots;
            sItemBase look = inBag ? c.Inven[req.iCostumeItemSlot] : default(sItemBase), stat = inBag ? c.Inven[req.iStatItemSlot] : default(sItemBase);
            int error = !inBag || req.iCostumeItemSlot == req.iStatItemSlot || look.iID == 0 || stat.iID == 0 || look.iType != stat.iType ? 2
                : c.Taros < settings.CombineTaros ? 1 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_REP_PC_ITEM_COMBINATION_FAIL, new sP_FE2CL_REP_PC_ITEM_COMBINATION_FAIL { iErrorCode = error });
                return;
            }
            c.Taros -= settings.CombineTaros;
            stat.iOpt = look.iID << 16 | stat.iOpt & 0xFFFF;
            c.Inven[req.iCostumeItemSlot] = stat;
            c.Inven[req.iStatItemSlot] = default(sItemBase);
            Send(s, FE2CL_REP_PC_ITEM_COMBINATION_SUCC, new sP_FE2CL_REP_PC_ITEM_COMBINATION_SUCC { iSuccessFlag = 1, iCandy = c.Taros, iNewItemSlot = req.iCostumeItemSlot, sNewItem = stat, iStatItemSlot = req.iStatItemSlot });
        }
    }
}
