// The server info window's player count: the shard's live check (the client answers it, 0x13000075), carrying the
// count of players in the world, sent to each of them when one enters or leaves.
namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REQ_LIVE_CHECK = 0x310000D0;   // GameFrame.ReceivePacket's case 822083792: Cached.OnlinePlayerCount

        void SendLiveCheck()
        {
            foreach (Session s in world) Send(s, FE2CL_REQ_LIVE_CHECK, new sP_FE2CL_REQ_LIVE_CHECK { iOnCount = world.Count });
        }
    }
}
