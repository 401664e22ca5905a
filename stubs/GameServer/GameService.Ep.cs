// The map's EP elements the players use: a launcher's throw, kept as the player's position and handed on to the
// players around as the launch packet UserMoveController replays. Ids are the client's own enum members and the
// literal GameFrame.ReceivePacket reads.
namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_PC_LAUNCHER = 0x31000076;  // GameFrame.ReceivePacket: another player thrown by a launcher

        void Launch(Session s, sP_CL2FE_REQ_PC_LAUNCHER req)
        {
            Character c = s.Selected.At(req.iX, req.iY, req.iZ, req.iAngle);
            ToOthers(s, FE2CL_PC_LAUNCHER, new sP_FE2CL_PC_LAUNCHER
            {
                iX = c.X, iY = c.Y, iZ = c.Z, iVX = req.iVX, iVY = req.iVY, iVZ = req.iVZ, iCliTime = req.iCliTime,
                iSpeed = req.iSpeed, iAngle = c.Angle, iPC_ID = c.Id, iSvrTime = ServerTime(),
            });
        }
    }
}
