// The shinies of the world: a player's pickup takes the shiny out of the world the server holds, answers the picker
// and tells the other players that it has gone.
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_AROUND_DEL_SHINY = 0x310000B1;    // GameFrame.ReceivePacket: cnShinyContainer.DeleteShiny
        const uint FE2CL_REP_SHINY_PICKUP_SUCC = 0x310000B3; // GameFrame.ReceivePacket: cnMainGame.ReceiveShiny

        /// <summary>A shiny the server holds is picked up; the settings give it no skill, so the reply carries none.</summary>
        void ShinyPickup(Session s, sP_CL2FE_REQ_SHINY_PICKUP req)
        {
            if (settings.Shinies.RemoveAll(t => t.Id == req.iShinyID) == 0) return;
            Send(s, FE2CL_REP_SHINY_PICKUP_SUCC, new sP_FE2CL_REP_SHINY_PICKUP_SUCC());
            var gone = new csSocketData();
            gone.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_SHINY)) + 4, FE2CL_AROUND_DEL_SHINY);
            Put(gone, new sP_FE2CL_AROUND_DEL_SHINY { iShinyCnt = 1 }, 0);
            Put(gone, req.iShinyID, Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_SHINY)));
            foreach (Session other in world)
                if (other != s) Send(other, gone);
        }
    }
}
