// Space flight: the login message that offers it, and the Providence jets (in the space zone, which the staff warp reaches), boarded,
// flown by their pilot's controls and landed, with snapshots to the players watching them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_PROVIDENCE_CONTROL = 0x130000BE, CL2FE_PROVIDENCE_INPUT = 0x130000BF, FE2CL_PROVIDENCE_SNAPSHOT = 0x3100015E;
        /// <summary>The actions of ProvidenceClient's control packet.</summary>
        const int Unwatch = 0, Watch = 1, BoardAsPilot = 2, AutoLand = 3, TakeOff = 6;
        /// <summary>How near (client metres) a player must stand to board.</summary>
        const float BoardingReach = 8f;

        List<Jet> jets;
        readonly HashSet<Session> watching = new HashSet<Session>();

        /// <summary>
        /// The settings' message of the day; ProvidenceClient reads it only from a message of more than the text's
        /// 1024 bytes, so it goes out with four more.
        /// </summary>
        void SendMotd(Session s)
        {
            if (string.IsNullOrEmpty(settings.Motd)) return;
            var packet = new csSocketData();
            packet.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_PC_MOTD_LOGIN)) + 4, (uint)FEPacketType.P_FE2CL_PC_MOTD_LOGIN);
            Put(packet, new sP_FE2CL_PC_MOTD_LOGIN { szSystemMsg = settings.Motd }, 0);
            Send(s, packet);
        }

        Jet FindJet(int ship)
        {
            if (jets == null)
            {
                jets = new List<Jet>();
                for (int i = 0; i < settings.Jets.Count; i++) jets.Add(new Jet(i + 1, settings.Jets[i]));
            }
            return ship >= 1 && ship <= jets.Count ? jets[ship - 1] : null;
        }

        /// <summary>
        /// Watching (the client asks every few seconds while in the space zone) answers with the jet's snapshot; boarding
        /// as pilot takes an empty docked jet within reach (result 2: the seat is taken, 3: too far); the pilot takes off
        /// into free flight and auto-lands (result 5: landed, the pilot set down beside it).
        /// </summary>
        void JetControl(Session s, ProvidenceControl req)
        {
            Jet jet = FindJet(req.ship);
            if (jet == null) return;
            Character c = s.Selected;
            jet.Result = 0;
            switch (req.action)
            {
                case Unwatch: watching.Remove(s); return;
                case Watch: watching.Add(s); Send(s, FE2CL_PROVIDENCE_SNAPSHOT, jet.Snapshot()); return;
                case BoardAsPilot:
                    float dx = c.X / 100f - jet.Position.X, dz = c.Y / 100f - jet.Position.Z;
                    if (jet.Pilot != 0 || jet.Mode != 0) jet.Result = 2;
                    else if (Math.Sqrt(dx * dx + dz * dz) > BoardingReach) jet.Result = 3;
                    else { jet.Pilot = c.Id; jet.Generation++; jet.Ticks++; }
                    break;
                case TakeOff:
                    if (jet.Pilot != c.Id || jet.Mode != 0) return;
                    jet.Mode = 2;
                    jet.Ticks++;
                    break;
                case AutoLand:
                    if (jet.Pilot != c.Id || jet.Mode != 2) return;
                    jet.Land();
                    jet.Result = 5;
                    break;
                default: return;
            }
            watching.Add(s);
            foreach (Session w in watching) Send(w, FE2CL_PROVIDENCE_SNAPSHOT, jet.Snapshot());
        }

        /// <summary>The pilot's controls of the flight under way fly the jet one tick; the watchers get where it is.</summary>
        void JetInput(Session s, ProvidenceInput req)
        {
            Jet jet = FindJet(req.ship);
            if (jet == null || jet.Pilot != s.Selected.Id || req.generation != jet.Generation || jet.Mode != 2) return;
            jet.Result = 0;
            jet.Fly(req);
            foreach (Session w in watching) Send(w, FE2CL_PROVIDENCE_SNAPSHOT, jet.Snapshot());
        }
    }
}
