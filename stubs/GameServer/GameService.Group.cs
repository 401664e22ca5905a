// Groups of players: the invite passed on, the join on its accept (the group's members to each), leaving, the group's chat.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_GROUP_INVITE_REFUSE = 0x1300004D, CL2FE_REQ_PC_GROUP_JOIN = 0x1300004E;        // cnGroupManager
        const uint CL2FE_REQ_PC_GROUP_LEAVE = 0x1300004F;
        const uint FE2CL_PC_GROUP_INVITE = 0x31000086, FE2CL_PC_GROUP_INVITE_REFUSE = 0x31000088;             // GameFrame.ReceivePacket: 0x31000086 and on
        const uint FE2CL_PC_GROUP_JOIN = 0x31000089, FE2CL_PC_GROUP_JOIN_SUCC = 0x3100008B;                   // to cnGroupManager's functions 4..13
        const uint FE2CL_PC_GROUP_LEAVE = 0x3100008C, FE2CL_PC_GROUP_LEAVE_SUCC = 0x3100008E;
        const uint CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE = 0x13000063;                                     // PriteLioChat's literal
        const uint FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC = 0x310000B5;                                // GameFrame.ReceivePacket: to cnBuddySystemManager

        /// <summary>The invites waiting (the invitee's to the host's session) and each member's group.</summary>
        readonly Dictionary<Session, Session> groupInvites = new Dictionary<Session, Session>();
        readonly Dictionary<Session, List<Session>> groups = new Dictionary<Session, List<Session>>();

        /// <summary>The invite goes to the player it names, if in the shard and in no group.</summary>
        void GroupInvite(Session s, sP_CL2FE_REQ_PC_GROUP_INVITE req)
        {
            Session to = InWorld(req.iID_To);
            if (to == null || to == s || groups.ContainsKey(to)) return;
            groupInvites[to] = s;
            Send(to, FE2CL_PC_GROUP_INVITE, new sP_FE2CL_PC_GROUP_INVITE { iHostID = s.Selected.Id });
        }

        void GroupRefuse(Session s, sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE req)
        {
            Session host;
            if (!groupInvites.TryGetValue(s, out host) || host.Selected.Id != req.iID_From) return;
            groupInvites.Remove(s);
            Send(host, FE2CL_PC_GROUP_INVITE_REFUSE, new sP_FE2CL_PC_GROUP_INVITE_REFUSE { iID_To = s.Selected.Id });
        }

        /// <summary>The accept joins the host's group (made on the first join): the newcomer gets JOIN_SUCC, the others JOIN.</summary>
        void GroupJoin(Session s, sP_CL2FE_REQ_PC_GROUP_JOIN req)
        {
            Session host;
            if (!groupInvites.TryGetValue(s, out host) || host.Selected.Id != req.iID_From || !world.Contains(host) || groups.ContainsKey(s)) return;
            groupInvites.Remove(s);
            List<Session> group;
            if (!groups.TryGetValue(host, out group)) groups[host] = group = new List<Session> { host };
            group.Add(s);
            groups[s] = group;
            foreach (Session m in group)
                Send(m, GroupPacket(m == s ? FE2CL_PC_GROUP_JOIN_SUCC : FE2CL_PC_GROUP_JOIN, group, -1));
        }

        /// <summary>The leaver gets LEAVE_SUCC, the others LEAVE naming it; a group of one is no group.</summary>
        void GroupLeave(Session s)
        {
            List<Session> group;
            if (!groups.TryGetValue(s, out group)) return;
            group.Remove(s);
            groups.Remove(s);
            SendBare(s, FE2CL_PC_GROUP_LEAVE_SUCC);
            foreach (Session m in group) Send(m, GroupPacket(FE2CL_PC_GROUP_LEAVE, group, s.Selected.Id));
            if (group.Count == 1) groups.Remove(group[0]);
        }

        /// <summary>A group chat line goes to each member, the sender too.</summary>
        void GroupChat(Session s, sP_CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE req)
        {
            List<Session> group;
            if (!groups.TryGetValue(s, out group)) return;
            var line = new sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC { iSendPCID = s.Selected.Id, szFreeChat = req.szFreeChat };
            foreach (Session m in group) Send(m, FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC, line);
        }

        /// <summary>
        /// A group reply: its header (JOIN, JOIN_SUCC: member counts; LEAVE: the leaver first) and one sPCGroupMemberInfo
        /// per member.
        /// </summary>
        csSocketData GroupPacket(uint type, List<Session> group, int leaver)
        {
            object header = type == FE2CL_PC_GROUP_LEAVE ? new sP_FE2CL_PC_GROUP_LEAVE { iID_LeaveMember = leaver, iMemberPCCnt = group.Count }
                : type == FE2CL_PC_GROUP_JOIN ? (object)new sP_FE2CL_PC_GROUP_JOIN { iMemberPCCnt = group.Count } : new sP_FE2CL_PC_GROUP_JOIN_SUCC { iMemberPCCnt = group.Count };
            int head = Marshal.SizeOf(header.GetType()), size = Marshal.SizeOf(typeof(sPCGroupMemberInfo));
            var packet = new csSocketData();
            packet.InitPacket(head + size * group.Count, type);
            Put(packet, header, 0);
            for (int i = 0; i < group.Count; i++)
            {
                Character c = group[i].Selected;
                Put(packet, new sPCGroupMemberInfo
                {
                    iPC_ID = c.Id, PCStyle = c.Style, iLevel = c.Level, iHP = c.HP, iMaxHP = StartHP, iX = c.X, iY = c.Y, iZ = c.Z,
                    iPCUID = (ulong)c.Uid, szFirstName = c.Style.szFirstName, szLastName = c.Style.szLastName, iNameCheck = (sbyte)c.Style.iNameCheck, iLv = c.Level,
                }, head + size * i);
            }
            return packet;
        }
    }
}
