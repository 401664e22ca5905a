// The space zone's Providence jets: the login message that tells the client this server flies them, the
// controls (subscribe, board, take off, land, leave) and the pilot's inputs, answered with snapshots of the
// jets computed from them.
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_PROVIDENCE_CONTROL = (uint)NebulaSpaceDefinition.ControlPacket;
        const uint CL2FE_PROVIDENCE_INPUT = (uint)NebulaSpaceDefinition.InputPacket;
        const uint FE2CL_PROVIDENCE_SNAPSHOT = (uint)NebulaSpaceDefinition.SnapshotPacket;
        /// <summary>The login message by which the client learns that this server flies the jets (ProvidenceClient.Receive).</summary>
        public const string SpaceFlightMotd = "Providence space flight available [FFRSPACE:3]";
        /// <summary>Snapshot ticks are 50 ms apart, as the client's render clock counts them.</summary>
        const double TickSeconds = 0.05;
        /// <summary>The longest time one step covers, so that a pause in the pilot's inputs is no leap.</summary>
        const float LongestStep = 0.2f;
        // Results the client shows (ProvidenceClient.Receive's texts).
        const int SeatTaken = 2, TooFar = 3, LandFirst = 4, Landed = 5;

        readonly Jet[] jets = { new Jet(1), new Jet(2) };
        readonly Stopwatch jetClock = Stopwatch.StartNew();
        readonly double[] jetStepped = new double[2];

        /// <summary>
        /// The message of the day at login: its string, then the terminating NUL the client's size check
        /// (at least 1030 bytes with the type) counts.
        /// </summary>
        void SendSpaceFlightMotd(Session s)
        {
            var packet = new csSocketData();
            packet.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_FE2CL_PC_MOTD_LOGIN)) + 2, (uint)FEPacketType.P_FE2CL_PC_MOTD_LOGIN);
            Put(packet, new sP_FE2CL_PC_MOTD_LOGIN { szSystemMsg = SpaceFlightMotd }, 0);
            Send(s, packet);
        }

        uint JetTick()
        {
            return (uint)(jetClock.Elapsed.TotalSeconds / TickSeconds) + 1;
        }

        void SendJet(Session s, Jet jet, int result)
        {
            Send(s, FE2CL_PROVIDENCE_SNAPSHOT, jet.Snapshot(JetTick(), result));
        }

        /// <summary>Every watcher gets the jet; those whose request it answers (told), with its result.</summary>
        void BroadcastJet(Jet jet, ICollection<Session> told, int result)
        {
            foreach (Session w in jet.Watchers) SendJet(w, jet, told.Contains(w) ? result : 0);
            foreach (Session t in told) if (!jet.Watchers.Contains(t)) SendJet(t, jet, result);
        }

        /// <summary>The jet flies on to now from its last step.</summary>
        void StepJet(Jet jet)
        {
            double now = jetClock.Elapsed.TotalSeconds;
            jet.Step(Mathf.Min(LongestStep, (float)(now - jetStepped[jet.Ship - 1])));
            jetStepped[jet.Ship - 1] = now;
        }

        Vector3 ClientPosition(Character c)
        {
            Vector3 v = Vector3.zero;
            int x = c.X, y = c.Y, z = c.Z;
            CoordUtil.ServerToClient(ref x, ref y, ref z, ref v);
            return v;
        }

        /// <summary>
        /// Actions (ProvidenceClient.SendControl): 0 stop and 1 start watching the jet, 2 board as
        /// pilot and 5 as passenger (docked, a free seat, standing near), 6 take off (the pilot), 3
        /// land (the pilot, in flight) or get out (docked), 4 get out (docked).
        /// </summary>
        void JetControl(Session s, ProvidenceControl req)
        {
            if (req.version != NebulaSpaceDefinition.Version || req.ship < 1 || req.ship > jets.Length) return;
            Jet jet = jets[req.ship - 1];
            int id = s.Selected.Id;
            StepJet(jet);
            switch (req.action)
            {
                case 0: jet.Watchers.Remove(s); return;
                case 1: jet.Watchers.Add(s); SendJet(s, jet, 0); return;
                case 2:
                case 5:
                    {
                        int seat = req.action == 2 ? 0 : System.Array.IndexOf(jet.Seats, 0, 1);
                        bool seated = System.Array.Exists(jets, j => j.Seat(id) >= 0);
                        int result = seated || jet.Mode != Jet.Docked || seat < 0 || jet.Seats[seat] != 0 || (req.action == 5 && jet.Seats[0] == 0) ? SeatTaken
                            : Vector3.Distance(ClientPosition(s.Selected), jet.Position) > Jet.BoardDistance ? TooFar : 0;
                        if (result == 0) jet.Seats[seat] = id;
                        BroadcastJet(jet, new[] { s }, result);
                        return;
                    }
                case 6:
                    if (jet.Seats[0] != id || jet.Mode != Jet.Docked) return;
                    jet.TakeOff();
                    BroadcastJet(jet, new[] { s }, 0);
                    return;
                case 3:
                case 4:
                    {
                        int seat = jet.Seat(id);
                        if (seat < 0) return;
                        if (jet.Mode != Jet.Docked)
                        {
                            if (req.action == 3 && seat == 0 && jet.Mode != Jet.Landing) jet.Mode = Jet.Landing;
                            BroadcastJet(jet, new[] { s }, req.action == 4 ? LandFirst : 0);
                            return;
                        }
                        BroadcastJet(jet, GetOut(jet, seat), Landed);
                        return;
                    }
            }
        }

        /// <summary>The riders get out (a pilot's passengers with it) and stand at the jet's exit point.</summary>
        List<Session> GetOut(Jet jet, int seat)
        {
            var riders = new List<Session>();
            for (int i = seat; i < (seat == 0 ? jet.Seats.Length : seat + 1); i++)
            {
                Session rider = world.Find(o => o.Selected.Id == jet.Seats[i]);
                jet.Seats[i] = 0;
                if (rider == null) continue;
                Vector3 exit = jet.Exit;
                CoordUtil.ClientToServer(ref rider.Selected.X, ref rider.Selected.Y, ref rider.Selected.Z, ref exit);
                riders.Add(rider);
            }
            return riders;
        }

        /// <summary>
        /// The pilot's controls of the current flight, each newer than the last: the jet flies on to now
        /// with the last demand, then takes the new one; every watcher sees where it is.
        /// </summary>
        void JetInput(Session s, ProvidenceInput req)
        {
            if (req.version != NebulaSpaceDefinition.Version || req.ship < 1 || req.ship > jets.Length) return;
            Jet jet = jets[req.ship - 1];
            if (jet.Seats[0] != s.Selected.Id || req.generation != jet.Generation || req.sequence <= jet.Sequence) return;
            StepJet(jet);
            jet.Demand = req;
            jet.Sequence = req.sequence;
            BroadcastJet(jet, new Session[0], 0);
        }

        /// <summary>A player leaving the shard leaves its seat and stops watching.</summary>
        void JetLeave(Session s)
        {
            foreach (Jet jet in jets)
            {
                jet.Watchers.Remove(s);
                int seat = jet.Seat(s.Selected.Id);
                if (seat < 0) continue;
                jet.Seats[seat] = 0;
                BroadcastJet(jet, new Session[0], 0);
            }
        }
    }
}
