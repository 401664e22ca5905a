// The shard's channels: each character is in the channel chosen on the server list and sees the players of its channel
// only; the channel commands (/chnum, /chinfo, /chwarp, and the buddy warp's change of channel) tell and change it; the
// channel list shows each channel's load from the players in it, as the server selection's labels read it.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_CHANNEL_INFO = 0x1300008A, CL2FE_REQ_PC_CHANNEL_NUM = 0x1300008B, CL2FE_REQ_PC_WARP_CHANNEL = 0x1300008C;   // PriteLioChat.CheckCheatKey, GameFrame.ReceivePacket
        /// <summary>The shard list's channels (1 to 25).</summary>
        public const int Channels = 25;

        /// <summary>The channel of each character that chose one; the first for the others.</summary>
        readonly Dictionary<Character, int> channels = new Dictionary<Character, int>();

        int ChannelOf(Character c)
        {
            int channel;
            return channels.TryGetValue(c, out channel) ? channel : 1;
        }

        /// <summary>How many players in the world are in the channel.</summary>
        int PlayersIn(int channel)
        {
            return world.FindAll(w => ChannelOf(w.Selected) == channel).Count;
        }

        bool SameChannel(Session a, Session b)
        {
            return ChannelOf(a.Selected) == ChannelOf(b.Selected);
        }

        /// <summary>
        /// One server's channels: 0 CLOSED (sized 0 by the settings' ChannelSizes), 1 EMPTY, 2 NORMAL, 3 BUSY (as many
        /// players in it as its size; a channel with no size is never full).
        /// </summary>
        sP_LS2CL_REP_SHARD_LIST_INFO_SUCC ChannelList()
        {
            var list = new sP_LS2CL_REP_SHARD_LIST_INFO_SUCC { aShardConnectFlag = new byte[Channels + 1] };
            for (int i = 1; i <= Channels; i++)
            {
                int players = PlayersIn(i), size;
                bool sized = settings.ChannelSizes.TryGetValue(i, out size);
                list.aShardConnectFlag[i] = (byte)(sized && size == 0 ? 0 : players == 0 ? 1 : sized && players >= size ? 3 : 2);
            }
            return list;
        }

        /// <summary>The player's channel, as the HUD's "current channel" line shows it.</summary>
        void ChannelNum(Session s)
        {
            Send(s, (uint)FEPacketType.P_FE2CL_REP_PC_CHANNEL_NUM, new sP_FE2CL_REP_PC_CHANNEL_NUM { iChannelNum = ChannelOf(s.Selected) });
        }

        /// <summary>The player's channel, then each channel with the players in it, one after another after the head.</summary>
        void ChannelInfo(Session s)
        {
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_CHANNEL_INFO)), size = Marshal.SizeOf(typeof(sChannelInfo));
            var reply = new csSocketData();
            reply.InitPacket(head + size * Channels, (uint)FEPacketType.P_FE2CL_REP_CHANNEL_INFO_SUCC);
            Put(reply, new sP_FE2CL_REP_CHANNEL_INFO { iCurrChannelNum = ChannelOf(s.Selected), iChannelCnt = Channels }, 0);
            for (int i = 0; i < Channels; i++)
                Put(reply, new sChannelInfo { iChannelNum = i + 1, iCurrentUserCnt = PlayersIn(i + 1) }, head + size * i);
            Send(s, reply);
        }

        /// <summary>
        /// The player moves to another channel (cnMainGame's errors: 2 already in it, 3 no such channel): the players of
        /// its old channel see it leave, its client clears the players around and gets those of the new one, who see it come.
        /// </summary>
        void WarpChannel(Session s, sP_CL2FE_REQ_PC_WARP_CHANNEL req)
        {
            int error = req.iChannelNum < 1 || req.iChannelNum > Channels ? 3 : req.iChannelNum == ChannelOf(s.Selected) ? 2 : 0;
            if (error != 0)
            {
                Send(s, (uint)FEPacketType.P_FE2CL_REP_PC_WARP_CHANNEL_FAIL, new sP_FE2CL_REP_PC_WARP_CHANNEL_FAIL { iErrorCode = error });
                return;
            }
            OutOfSight(s);
            channels[s.Selected] = req.iChannelNum;
            Send(s, (uint)FEPacketType.P_FE2CL_REP_PC_WARP_CHANNEL_SUCC, new sP_FE2CL_REP_PC_WARP_CHANNEL_SUCC());
            SendPlayers(s);
            InSight(s);
        }

        /// <summary>The other players of the player's channel no longer see it.</summary>
        void OutOfSight(Session s)
        {
            csSocketData gone = AroundDel(s.Selected.Id);
            foreach (Session other in world)
                if (other != s && SameChannel(s, other)) Send(other, gone);
        }

        /// <summary>The other players of the player's channel see it where it stands.</summary>
        void InSight(Session s)
        {
            ToOthers(s, FE2CL_PC_NEW, new sP_FE2CL_PC_NEW { PCAppearanceData = Appearance(s.Selected) });
        }
    }
}
