// Space flight: the login message that offers it, and the Providence jets (in the space zone, which the staff warp reaches), boarded,
// flown by their pilot's controls and landed, ridden by passengers and left at the dock, with snapshots to the players watching them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_PROVIDENCE_CONTROL = 0x130000BE, CL2FE_PROVIDENCE_INPUT = 0x130000BF, FE2CL_PROVIDENCE_SNAPSHOT = 0x3100015E;
        /// <summary>The actions of ProvidenceClient's control packet.</summary>
        const int Unwatch = 0, Watch = 1, BoardAsPilot = 2, AutoLand = 3, LeaveJet = 4, BoardAsPassenger = 5, TakeOff = 6;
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
        /// as pilot takes an empty docked jet within reach, as passenger a free seat of a docked jet with a pilot (result
        /// 2: no such seat, 3: too far); the pilot takes off into free flight and auto-lands (result 5: landed, all aboard
        /// set down beside it); docked, the pilot's auto-land (Enter, Escape) and a passenger's leave take the player out
        /// of the seat (in flight, result 4: only the pilot's auto-land sets anyone down).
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
                case BoardAsPassenger:
                    float dx = c.X / 100f - jet.Position.X, dz = c.Y / 100f - jet.Position.Z;
                    bool pilot = req.action == BoardAsPilot;
                    int seat = Array.IndexOf(jet.Passengers, 0);
                    if (jet.Mode != 0 || jet.Seated(c.Id) || (pilot ? jet.Pilot != 0 : jet.Pilot == 0 || seat < 0)) jet.Result = 2;
                    else if (Math.Sqrt(dx * dx + dz * dz) > BoardingReach) jet.Result = 3;
                    else if (pilot) { jet.Pilot = c.Id; jet.Generation++; jet.Ticks++; }
                    else { jet.Passengers[seat] = c.Id; jet.Ticks++; }
                    break;
                case TakeOff:
                    if (jet.Pilot != c.Id || jet.Mode != 0) return;
                    jet.Mode = 2;
                    jet.Ticks++;
                    break;
                case AutoLand:
                case LeaveJet:
                    if (!jet.Seated(c.Id)) return;
                    if (jet.Mode == 0) jet.Leave(c.Id);
                    else if (req.action == AutoLand && jet.Pilot == c.Id) { jet.Land(); jet.Result = 5; }
                    else jet.Result = 4;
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
