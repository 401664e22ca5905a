// The bus: a rider's moves on it relayed, and the bus driven along its route while it is ridden.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_TRANSPORTATION_MOVE = 0x3100009D;      // GameFrame.ReceivePacket: cnBusMoveController.Goto (type 3)
        const uint FE2CL_PC_MOVETRANSPORTATION = 0x310000B4;    // GameFrame.ReceivePacket: UserMoveController.MoveTransportation
        /// <summary>
        /// How near (server units) the bus under a rider must be to its stop to count as there: the rounding of the
        /// rider's two reported places (the bus stops on its stop itself).
        /// </summary>
        const int BusAtStop = 5;

        /// <summary>The stop each bus of a route drives to now, by bus id (0 is back at its start).</summary>
        readonly Dictionary<int, int> busLegs = new Dictionary<int, int>();

        /// <summary>
        /// The rider's place is kept and handed on to the other players. Where the bus stands (the rider's place less
        /// its place on the bus) tells whether it has reached its stop: then it drives on to the next, as it does when
        /// first ridden.
        /// </summary>
        void MoveOnBus(Session s, sP_CL2FE_REQ_PC_MOVETRANSPORTATION req)
        {
            Character c = s.Selected.At(req.iX, req.iY, req.iZ, req.iAngle);
            ToOthers(s, FE2CL_PC_MOVETRANSPORTATION, new sP_FE2CL_PC_MOVETRANSPORTATION
            {
                iPC_ID = c.Id, iT_ID = req.iT_ID, iX = req.iX, iY = req.iY, iZ = req.iZ, iLcX = req.iLcX, iLcY = req.iLcY, iLcZ = req.iLcZ,
                fVX = req.fVX, fVY = req.fVY, fVZ = req.fVZ, iSpeed = req.iSpeed, iAngle = req.iAngle, cKeyValue = req.cKeyValue, iSvrTime = ServerTime(),
            });
            ServerSettings.BusRouteSetting route = settings.BusRoutes.Find(r => r.BusId == req.iT_ID);
            ServerSettings.ThingSetting bus = settings.Buses.Find(b => b.Id == req.iT_ID);
            if (route == null || bus == null || route.Stops.Count == 0) return;
            int leg;
            if (busLegs.TryGetValue(bus.Id, out leg))
            {
                int[] stop = Stop(bus, route, leg);
                long dx = req.iX - req.iLcX - stop[0], dy = req.iY - req.iLcY - stop[1];
                if (dx * dx + dy * dy > (long)BusAtStop * BusAtStop) return;
                leg = (leg + 1) % (route.Stops.Count + 1);
            }
            else leg = 1;
            busLegs[bus.Id] = leg;
            int[] to = Stop(bus, route, leg);
            var move = new sP_FE2CL_TRANSPORTATION_MOVE { eTT = 3, iT_ID = bus.Id, iToX = to[0], iToY = to[1], iToZ = to[2], iSpeed = route.Speed };
            foreach (Session other in world) Send(other, FE2CL_TRANSPORTATION_MOVE, move);
        }

        /// <summary>The route's stop by number: 0 is where the bus starts, then the route's stops.</summary>
        static int[] Stop(ServerSettings.ThingSetting bus, ServerSettings.BusRouteSetting route, int leg)
        {
            return leg == 0 ? new[] { bus.X, bus.Y, bus.Z } : route.Stops[leg - 1];
        }
    }
}
