// Buddies: a request passed on to the other player, whose accept makes the two buddies, each then sent the buddy
// list the client reads (cnBuddySystemManager).
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_PC_BUDDYLIST_INFO_SUCC = 0x31000063, FE2CL_REP_REQUEST_MAKE_BUDDY_FAIL = 0x31000066;     // GameFrame.4's cases
        const uint FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC = 0x31000067, FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL = 0x31000068;
        const uint FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER = 0x3100007B;
        /// <summary>The error code of a declined request, the one the client shows (its message 138).</summary>
        const int BuddyDeclined = 6;

        /// <summary>Each character's buddies, in the order made (their slots), and the requests waiting (the addressee's to the requester's session).</summary>
        readonly Dictionary<Character, List<Character>> buddies = new Dictionary<Character, List<Character>>();
        readonly Dictionary<Session, Session> buddyRequests = new Dictionary<Session, Session>();

        List<Character> Buddies(Character c)
        {
            List<Character> list;
            if (!buddies.TryGetValue(c, out list)) buddies[c] = list = new List<Character>();
            return list;
        }

        /// <summary>The request goes to the player it names, if in the shard and not a buddy yet; else it fails.</summary>
        void RequestBuddy(Session s, sP_CL2FE_REQ_REQUEST_MAKE_BUDDY req)
        {
            Session to = InWorld(req.iBuddyID);
            if (to == null || to == s || Buddies(s.Selected).Contains(to.Selected))
            {
                Send(s, FE2CL_REP_REQUEST_MAKE_BUDDY_FAIL, new sP_FE2CL_REP_REQUEST_MAKE_BUDDY_FAIL { iBuddyID = req.iBuddyID, iBuddyPCUID = req.iBuddyPCUID, iErrorCode = 1 });
                return;
            }
            buddyRequests[to] = s;
            Send(to, FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER, new sP_FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER
            {
                iRequestID = s.Selected.Id, iBuddyID = to.Selected.Id, szFirstName = s.Selected.Style.szFirstName, szLastName = s.Selected.Style.szLastName,
            });
        }

        static sBuddyBaseInfo BuddyInfo(Character c, bool online)
        {
            return new sBuddyBaseInfo
            {
                iID = c.Id, iPCUID = c.Uid, bFreeChat = 1, iPCState = (sbyte)(online ? 1 : 0), szFirstName = c.Style.szFirstName,
                szLastName = c.Style.szLastName, iGender = (sbyte)c.Style.iGender, iNameCheckFlag = (sbyte)c.Style.iNameCheck,
            };
        }

        /// <summary>
        /// The addressee's answer: an accept makes the two buddies, each told of the other in its new slot and sent its
        /// list; a decline tells the requester.
        /// </summary>
        void AcceptBuddy(Session s, sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY req)
        {
            Session from;
            if (!buddyRequests.TryGetValue(s, out from) || from.Selected.Id != req.iBuddyID) return;
            buddyRequests.Remove(s);
            if (req.iAcceptFlag == 0)
            {
                Send(from, FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL, new sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL { iBuddyID = s.Selected.Id, iBuddyPCUID = s.Selected.Uid, iErrorCode = BuddyDeclined });
                return;
            }
            foreach (Session side in new[] { s, from })
            {
                Session other = side == s ? from : s;
                List<Character> list = Buddies(side.Selected);
                if (list.Contains(other.Selected)) continue;
                list.Add(other.Selected);
                Send(side, FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC, new sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC { iBuddySlot = (sbyte)(list.Count - 1), BuddyInfo = BuddyInfo(other.Selected, true) });
                SendBuddyList(side);
            }
        }

        /// <summary>The whole list from slot 0, each buddy online while in the shard.</summary>
        void SendBuddyList(Session s)
        {
            List<Character> list = Buddies(s.Selected);
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC)), size = Marshal.SizeOf(typeof(sBuddyBaseInfo));
            var packet = new csSocketData();
            packet.InitPacket(head + size * list.Count, FE2CL_REP_PC_BUDDYLIST_INFO_SUCC);
            Put(packet, new sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC { iBuddyCnt = list.Count, iListNum = 0 }, 0);
            for (int i = 0; i < list.Count; i++)
                Put(packet, BuddyInfo(list[i], world.Exists(w => w.Selected == list[i])), head + size * i);
            Send(s, packet);
        }
    }
}
