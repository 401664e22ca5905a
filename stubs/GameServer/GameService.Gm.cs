// The staff's chat commands that the GM item browser (GmItemGui) sends and reads an answer of.
using System.Linq;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_GM_ONLINE_LIST = 0x31000156;   // GameFrame.4's case

        /// <summary>A staff command the server answers; false for others, which go out as chat.</summary>
        bool GmCommand(Session s, string text)
        {
            if (text != "/gmonline") return false;
            // The players in the shard, each with the user level their account enters with.
            Session[] online = world.ToArray();
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_GM_ONLINE_LIST)), size = Marshal.SizeOf(typeof(sGmOnlinePlayer));
            var reply = new csSocketData();
            reply.InitPacket(head + size * online.Length, FE2CL_REP_GM_ONLINE_LIST);
            Put(reply, new sP_FE2CL_REP_GM_ONLINE_LIST { iCnt = online.Length }, 0);
            for (int i = 0; i < online.Length; i++)
            {
                Character c = online[i].Selected;
                Put(reply, new sGmOnlinePlayer
                {
                    iID = c.Id, iLevel = c.Level, iX = c.X, iY = c.Y, iZ = c.Z,
                    iAccountLevel = settings.StaffAccounts.Contains(online[i].Account.Id) ? StaffUserLevel : NormalUserLevel,
                    szFirstName = c.Style.szFirstName, szLastName = c.Style.szLastName,
                }, head + size * i);
            }
            Send(s, reply);
            return true;
        }
    }
}
