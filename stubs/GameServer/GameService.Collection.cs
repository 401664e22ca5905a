// The item collection: an item of the bag registered (it stays in the bag: the client changes no slot), taken out again
// by its type and id, and what the character has registered sent on entering, as ItemCollectionManager reads them.
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_ITEM_COLLECTION_REGISTER = 0x130000AE, CL2FE_REQ_ITEM_COLLECTION_UNREGISTER = 0x130000AF;   // ItemCollectionManager
        const uint FE2CL_REP_ITEM_COLLECTION_REGISTER_SUCC = 0x3100013B, FE2CL_REP_ITEM_COLLECTION_UNREGISTER_SUCC = 0x3100013C;   // GameFrame.ReceivePacket's cases
        const uint FE2CL_REP_ITEM_COLLECTION_INFO = 0x3100013D;

        /// <summary>
        /// The item in the request's bag slot joins the collection; an empty slot or an item of a type and id registered
        /// already gets no answer (the client has none to read).
        /// </summary>
        void CollectionRegister(Session s, sP_CL2FE_REQ_ITEM_COLLECTION_REGISTER req)
        {
            Character c = s.Selected;
            if (req.iSlotNum < 0 || req.iSlotNum >= InvenSlots || c.Inven[req.iSlotNum].iID == 0) return;
            sItemBase item = c.Inven[req.iSlotNum];
            if (c.Collection.Exists(k => k.iType == item.iType && k.iID == item.iID)) return;
            c.Collection.Add(item);
            Send(s, FE2CL_REP_ITEM_COLLECTION_REGISTER_SUCC, new sP_FE2CL_REP_ITEM_COLLECTION_REGISTER_SUCC { iSlotNum = req.iSlotNum, Item = item });
        }

        /// <summary>The registered item of the request's type and id leaves the collection; no bag slot changes (-1).</summary>
        void CollectionUnregister(Session s, sP_CL2FE_REQ_ITEM_COLLECTION_UNREGISTER req)
        {
            Character c = s.Selected;
            int i = c.Collection.FindIndex(k => k.iType == req.iItemType && k.iID == req.iItemID);
            if (i < 0) return;
            sItemBase item = c.Collection[i];
            c.Collection.RemoveAt(i);
            Send(s, FE2CL_REP_ITEM_COLLECTION_UNREGISTER_SUCC, new sP_FE2CL_REP_ITEM_COLLECTION_UNREGISTER_SUCC { iSlotNum = -1, Item = item });
        }

        /// <summary>The count, then the registered items.</summary>
        void SendCollection(Session s)
        {
            var items = s.Selected.Collection;
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_ITEM_COLLECTION_INFO)), size = Marshal.SizeOf(typeof(sItemBase));
            var info = new csSocketData();
            info.InitPacket(head + size * items.Count, FE2CL_REP_ITEM_COLLECTION_INFO);
            Put(info, new sP_FE2CL_REP_ITEM_COLLECTION_INFO { iItemCnt = (sbyte)items.Count }, 0);
            for (int i = 0; i < items.Count; i++) Put(info, items[i], head + size * i);
            Send(s, info);
        }
    }
}
