// The channel list: each channel's load from the players in it, as the server selection's labels read it.
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameService
    {
        /// <summary>The channel each character last entered, as its shard select names it.</summary>
        readonly Dictionary<Character, int> channels = new Dictionary<Character, int>();

        void ChannelSelect(Session s, sP_CL2LS_REQ_SHARD_SELECT req)
        {
            if (s.Selected != null) channels[s.Selected] = req.ShardNum;
            ShardSelect(s);
        }

        /// <summary>
        /// One server's 25 channels: 0 CLOSED (sized 0 by the settings' ChannelSizes), 1 EMPTY, 2 NORMAL, 3 BUSY (as many
        /// players in it as its size; a channel with no size is never full).
        /// </summary>
        sP_LS2CL_REP_SHARD_LIST_INFO_SUCC ChannelList()
        {
            var list = new sP_LS2CL_REP_SHARD_LIST_INFO_SUCC { aShardConnectFlag = new byte[26] };
            for (int i = 1; i < 26; i++)
            {
                int players = 0, size, channel;
                foreach (Session w in world)
                    if (channels.TryGetValue(w.Selected, out channel) && channel == i) players++;
                bool sized = settings.ChannelSizes.TryGetValue(i, out size);
                list.aShardConnectFlag[i] = (byte)(sized && size == 0 ? 0 : players == 0 ? 1 : sized && players >= size ? 3 : 2);
            }
            return list;
        }
    }
}
