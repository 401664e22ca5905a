// Buddies: a request passed on to the other player (from the player ring, or by name from the buddy list's ADD), whose
// accept makes the two buddies, each then sent the buddy list the client reads (cnBuddySystemManager); the buddy list's
// slots as the client keeps them, a player ignored standing in one as blocked; buddy chat, the buddies' online state,
// ignoring and taking back, removal from both lists, and the warp to a buddy.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_PC_BUDDYLIST_INFO_SUCC = 0x31000063, FE2CL_REP_REQUEST_MAKE_BUDDY_FAIL = 0x31000066;     // GameFrame.ReceivePacket's cases
        const uint FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC = 0x31000067, FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL = 0x31000068;
        const uint FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER = 0x3100007B;
        const uint FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC = 0x31000069, FE2CL_REP_GET_BUDDY_STATE_SUCC = 0x3100006F;
        const uint FE2CL_REP_SET_BUDDY_BLOCK_SUCC = 0x31000071, FE2CL_REP_REMOVE_BUDDY_SUCC = 0x31000073, FE2CL_REP_SET_PC_BLOCK_SUCC = 0x310000CB;
        const uint FE2CL_REP_PC_BUDDY_WARP_FAIL = 0x310000C9, FE2CL_REP_PC_BUDDY_WARP_SAME_SHARD_SUCC = 0x31000101;
        const uint FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC = 0x310000FE, FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL = 0x310000FF;
        const uint FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL = 0x31000100;
        const uint CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE = 0x13000037, CL2FE_REQ_PC_BUDDY_WARP = 0x13000051;          // PriteLioChat's literals
        /// <summary>The error code of a declined request, the one the client shows (its message 138).</summary>
        const int BuddyDeclined = 6;
        /// <summary>The warp's error codes as PriteLioChat.WarpFail tells them: the buddy not online, not allowing buddy warps.</summary>
        const int BuddyWarpOffline = 1, BuddyWarpBlocked = 8;

        /// <summary>A slot of a character's buddy list: a buddy, or a player ignored.</summary>
        class BuddySlot
        {
            public Character Who;
            public bool Blocked;
        }

        /// <summary>Each character's buddy list by slot, as many as the client's, and the requests waiting (the addressee's to the requester's session).</summary>
        readonly Dictionary<Character, BuddySlot[]> buddies = new Dictionary<Character, BuddySlot[]>();
        readonly Dictionary<Session, Session> buddyRequests = new Dictionary<Session, Session>();

        BuddySlot[] Buddies(Character c)
        {
            BuddySlot[] slots;
            if (!buddies.TryGetValue(c, out slots)) buddies[c] = slots = new BuddySlot[(int)cnBuddySystemManager.NumDef.Buddy_Number_Max];
            return slots;
        }

        /// <summary>The slot of the list that holds who, -1 for none.</summary>
        int SlotOf(Character owner, Character who)
        {
            return Array.FindIndex(Buddies(owner), b => b != null && b.Who == who);
        }

        /// <summary>The slot a request names, when it holds the player of that PCUID; else null.</summary>
        BuddySlot Named(Character owner, int slot, long pcuid)
        {
            BuddySlot[] slots = Buddies(owner);
            return slot >= 0 && slot < slots.Length && slots[slot] != null && slots[slot].Who.Uid == pcuid ? slots[slot] : null;
        }

        Session Online(Character c)
        {
            return world.Find(w => w.Selected == c);
        }

        /// <summary>The request goes to the player it names, if in the shard and not a buddy yet; else it fails.</summary>
        void RequestBuddy(Session s, sP_CL2FE_REQ_REQUEST_MAKE_BUDDY req)
        {
            Session to = InWorld(req.iBuddyID);
            if (to == null || to == s || SlotOf(s.Selected, to.Selected) >= 0)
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

        /// <summary>The request by name goes to the player in the shard of that name, if not the requester nor in its list yet; else it fails.</summary>
        void FindNameMakeBuddy(Session s, sP_CL2FE_REQ_PC_FIND_NAME_MAKE_BUDDY req)
        {
            Session to = world.Find(w => w.Selected.Style.szFirstName == req.szFirstName && w.Selected.Style.szLastName == req.szLastName);
            if (to == null || to == s || SlotOf(s.Selected, to.Selected) >= 0)
            {
                Send(s, FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL, new sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL { iErrorCode = 1, szFirstName = req.szFirstName, szLastName = req.szLastName });
                return;
            }
            buddyRequests[to] = s;
            Character c = s.Selected;
            Send(to, FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC, new sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC
            {
                iPCUID = c.Uid, iNameCheckFlag = (sbyte)c.Style.iNameCheck, szFirstName = c.Style.szFirstName, szLastName = c.Style.szLastName,
            });
        }

        static sBuddyBaseInfo BuddyInfo(Character c, bool online, bool blocked)
        {
            return new sBuddyBaseInfo
            {
                iID = c.Id, iPCUID = c.Uid, bBlocked = (sbyte)(blocked ? 1 : 0), bFreeChat = 1, iPCState = (sbyte)(online ? 1 : 0), szFirstName = c.Style.szFirstName,
                szLastName = c.Style.szLastName, iGender = (sbyte)c.Style.iGender, iNameCheckFlag = (sbyte)c.Style.iNameCheck,
            };
        }

        /// <summary>The addressee's answer to a request from the ring: an accept makes the two buddies; a decline tells the requester.</summary>
        void AcceptBuddy(Session s, sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY req)
        {
            Session from;
            if (!buddyRequests.TryGetValue(s, out from) || from.Selected.Id != req.iBuddyID) return;
            buddyRequests.Remove(s);
            if (req.iAcceptFlag == 0)
                Send(from, FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL, new sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL { iBuddyID = s.Selected.Id, iBuddyPCUID = s.Selected.Uid, iErrorCode = BuddyDeclined });
            else
                MakeBuddies(s, from);
        }

        /// <summary>The addressee's answer to a request by name, as to one from the ring.</summary>
        void FindNameAcceptBuddy(Session s, sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY req)
        {
            Session from;
            if (!buddyRequests.TryGetValue(s, out from) || from.Selected.Uid != req.iBuddyPCUID) return;
            buddyRequests.Remove(s);
            Character c = s.Selected;
            if (req.iAcceptFlag == 0)
                Send(from, FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL, new sP_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL
                {
                    iErrorCode = BuddyDeclined, iPCUID = c.Uid, iNameCheckFlag = (sbyte)c.Style.iNameCheck, szFirstName = c.Style.szFirstName, szLastName = c.Style.szLastName,
                });
            else
                MakeBuddies(s, from);
        }

        /// <summary>Each of the two is told of the other in its new slot (a slot it held the other in as ignored) and sent its list.</summary>
        void MakeBuddies(Session s, Session from)
        {
            foreach (Session side in new[] { s, from })
            {
                Session other = side == s ? from : s;
                BuddySlot[] slots = Buddies(side.Selected);
                int slot = SlotOf(side.Selected, other.Selected);
                if (slot >= 0 && !slots[slot].Blocked) continue;
                if (slot < 0) slot = Array.IndexOf(slots, null);
                if (slot < 0) continue;
                slots[slot] = new BuddySlot { Who = other.Selected };
                Send(side, FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC, new sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC { iBuddySlot = (sbyte)slot, BuddyInfo = BuddyInfo(other.Selected, true, false) });
                SendBuddyList(side);
            }
        }

        /// <summary>The list from slot 0 to its last one held, each buddy online while in the shard.</summary>
        void SendBuddyList(Session s)
        {
            BuddySlot[] slots = Buddies(s.Selected);
            int count = Array.FindLastIndex(slots, b => b != null) + 1;
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC)), size = Marshal.SizeOf(typeof(sBuddyBaseInfo));
            var packet = new csSocketData();
            packet.InitPacket(head + size * count, FE2CL_REP_PC_BUDDYLIST_INFO_SUCC);
            Put(packet, new sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC { iBuddyCnt = count, iListNum = 0 }, 0);
            for (int i = 0; i < count; i++)
                if (slots[i] != null) Put(packet, BuddyInfo(slots[i].Who, Online(slots[i].Who) != null, slots[i].Blocked), head + size * i);
            Send(s, packet);
        }

        /// <summary>
        /// A player entering or leaving the shard: each other player in it who holds the player as a buddy is sent its
        /// list anew, whose new state the client announces.
        /// </summary>
        void BuddyStateChanged(Character c)
        {
            foreach (Session other in world)
                if (Array.Exists(Buddies(other.Selected), b => b != null && b.Who == c && !b.Blocked)) SendBuddyList(other);
        }

        /// <summary>Each slot's character and whether it is in the shard.</summary>
        void GetBuddyState(Session s)
        {
            BuddySlot[] slots = Buddies(s.Selected);
            var state = new sP_FE2CL_REP_GET_BUDDY_STATE_SUCC { aBuddyID = new int[slots.Length], aBuddyState = new byte[slots.Length] };
            for (int i = 0; i < slots.Length; i++)
                if (slots[i] != null)
                {
                    state.aBuddyID[i] = slots[i].Who.Id;
                    state.aBuddyState[i] = (byte)(Online(slots[i].Who) != null ? 1 : 0);
                }
            Send(s, FE2CL_REP_GET_BUDDY_STATE_SUCC, state);
        }

        /// <summary>A line to the buddy of the slot named, to it and to the sender, while the buddy is in the shard.</summary>
        void BuddyChat(Session s, sP_CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE req)
        {
            BuddySlot buddy = Named(s.Selected, req.iBuddySlot, req.iBuddyPCUID);
            Session to = buddy == null || buddy.Blocked ? null : Online(buddy.Who);
            if (to == null) return;
            var line = new sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC { iFromPCUID = s.Selected.Uid, iToPCUID = to.Selected.Uid, szFreeChat = req.szFreeChat };
            Send(s, FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC, line);
            Send(to, FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC, line);
        }

        /// <summary>A buddy ignored keeps its slot, marked blocked (the client's DELETE asks this first, then the removal).</summary>
        void SetBuddyBlock(Session s, sP_CL2FE_REQ_SET_BUDDY_BLOCK req)
        {
            BuddySlot buddy = Named(s.Selected, req.iBuddySlot, req.iBuddyPCUID);
            if (buddy == null) return;
            buddy.Blocked = true;
            Send(s, FE2CL_REP_SET_BUDDY_BLOCK_SUCC, new sP_FE2CL_REP_SET_BUDDY_BLOCK_SUCC { iBuddyPCUID = req.iBuddyPCUID, iBuddySlot = req.iBuddySlot });
        }

        /// <summary>Another player ignored takes a free slot, marked blocked.</summary>
        void SetPcBlock(Session s, sP_CL2FE_REQ_SET_PC_BLOCK req)
        {
            Character who = FindCharacter(req.iBlock_ID);
            BuddySlot[] slots = Buddies(s.Selected);
            int slot = Array.IndexOf(slots, null);
            if (who == null || who == s.Selected || who.Uid != req.iBlock_PCUID || SlotOf(s.Selected, who) >= 0 || slot < 0) return;
            slots[slot] = new BuddySlot { Who = who, Blocked = true };
            Send(s, FE2CL_REP_SET_PC_BLOCK_SUCC, new sP_FE2CL_REP_SET_PC_BLOCK_SUCC { iBlock_ID = who.Id, iBlock_PCUID = who.Uid, iBuddySlot = (sbyte)slot });
        }

        /// <summary>
        /// The slot named is emptied (a buddy deleted, a player no longer ignored); a buddy leaves the other's list too,
        /// which its client is told of while in the shard.
        /// </summary>
        void RemoveBuddy(Session s, sP_CL2FE_REQ_REMOVE_BUDDY req)
        {
            BuddySlot buddy = Named(s.Selected, req.iBuddySlot, req.iBuddyPCUID);
            if (buddy == null) return;
            Buddies(s.Selected)[req.iBuddySlot] = null;
            Send(s, FE2CL_REP_REMOVE_BUDDY_SUCC, new sP_FE2CL_REP_REMOVE_BUDDY_SUCC { iBuddyPCUID = req.iBuddyPCUID, iBuddySlot = req.iBuddySlot });
            int back = SlotOf(buddy.Who, s.Selected);
            if (back < 0 || Buddies(buddy.Who)[back].Blocked) return;
            Buddies(buddy.Who)[back] = null;
            Session there = Online(buddy.Who);
            if (there != null) Send(there, FE2CL_REP_REMOVE_BUDDY_SUCC, new sP_FE2CL_REP_REMOVE_BUDDY_SUCC { iBuddyPCUID = s.Selected.Uid, iBuddySlot = (sbyte)back });
        }

        /// <summary>
        /// The warp to the buddy of the slot named: the player goes to the buddy's place, which its client loads, unless
        /// the buddy is not in the shard or allows no buddy warps.
        /// </summary>
        void BuddyWarp(Session s, sP_CL2FE_REQ_PC_BUDDY_WARP req)
        {
            BuddySlot buddy = Named(s.Selected, req.iSlotNum, req.iBuddyPCUID);
            Session to = buddy == null || buddy.Blocked ? null : Online(buddy.Who);
            if (to == null || to.Selected.BlockBuddyWarp != 0)
            {
                Send(s, FE2CL_REP_PC_BUDDY_WARP_FAIL, new sP_FE2CL_REP_PC_BUDDY_WARP_FAIL { iErrorCode = to == null ? BuddyWarpOffline : BuddyWarpBlocked, iBuddyPCUID = req.iBuddyPCUID });
                return;
            }
            SendBare(s, FE2CL_REP_PC_BUDDY_WARP_SAME_SHARD_SUCC);
            Place(s, to.Selected.X, to.Selected.Y, to.Selected.Z);
        }
    }
}
