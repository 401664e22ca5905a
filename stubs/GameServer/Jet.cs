// One Providence jet of the space zone: its seats, its mode and its flight, stepped from the pilot's
// controls in the client's own units (NebulaSpaceDefinition: bodies, speeds, sizes).
using System.Collections.Generic;
using UnityEngine;

namespace GameServer
{
    public class Jet
    {
        public const int Docked = 0, TakingOff = 1, Flying = 2, Landing = 3;
        /// <summary>How near (client units) a player must stand to board.</summary>
        public const float BoardDistance = 8f;
        /// <summary>Takeoff climbs at this speed to this height over the ground before free flight.</summary>
        public const float ClimbSpeed = 10f, ClimbHeight = 4f;
        /// <summary>Lift and strafe push at this share of the top speed.</summary>
        public const float SideThrust = 0.25f;

        public readonly int Ship;
        public int Body;
        public uint Generation = 1;
        public uint Sequence;
        public int Mode;
        public readonly int[] Seats = new int[6];         // pilot, then five passengers; 0 is empty
        public Vector3 Position, Velocity;
        public Quaternion Rotation = Quaternion.identity;
        public float Throttle;
        public ProvidenceInput Demand;
        public readonly HashSet<Session> Watchers = new HashSet<Session>();
        float climbed;

        /// <summary>Docked at its body's home dock, level with the ground there.</summary>
        public Jet(int ship)
        {
            Ship = ship;
            Body = ship - 1;
            Vector3 up = NebulaSpaceDefinition.DockNormal(ship - 1);
            Position = NebulaSpaceDefinition.Center(Body) + up * (NebulaSpaceDefinition.Radius(Body) + NebulaSpaceDefinition.GroundClearance);
            Rotation = Quaternion.LookRotation(Tangent(Vector3.forward, up), up);
        }

        /// <summary>Where a rider gets out: beside the jet, clear of its wing.</summary>
        public Vector3 Exit { get { return Position + Rotation * Vector3.right * (NebulaSpaceDefinition.HalfWidth + 1.5f); } }

        public Vector3 Up { get { return (Position - NebulaSpaceDefinition.Center(Body)).normalized; } }

        static Vector3 Tangent(Vector3 v, Vector3 up)
        {
            Vector3 t = v - up * Vector3.Dot(v, up);
            return t.sqrMagnitude > 0.0001f ? t.normalized : Vector3.Cross(up, Vector3.right).normalized;
        }

        public int Seat(int id)
        {
            return id == 0 ? -1 : System.Array.IndexOf(Seats, id);
        }

        /// <summary>Takeoff starts a new flight: inputs of the last one no longer count.</summary>
        public void TakeOff()
        {
            Generation++;
            Sequence = 0;
            Demand = default(ProvidenceInput);
            Mode = TakingOff;
            climbed = 0f;
        }

        /// <summary>
        /// Advances the flight by dt seconds: the climb of a takeoff, free flight by the pilot's last
        /// demand (throttle toward top speed along the nose, turning at the rotation speed, lift and
        /// strafe), or the landing straight down onto the body below; never into a body's ground.
        /// </summary>
        public void Step(float dt)
        {
            if (Mode == Docked) return;
            Body = NebulaPlanetKinematics.SelectBody(Position, Body);
            Vector3 up = Up;
            if (Mode == TakingOff)
            {
                Velocity = up * ClimbSpeed;
                climbed += ClimbSpeed * dt;
                if (climbed >= ClimbHeight) Mode = Flying;
            }
            else if (Mode == Flying)
            {
                Throttle = Mathf.Clamp01(Demand.throttle / 1000f);
                float turn = NebulaSpaceDefinition.RotationSpeed * dt / 1000f;
                Rotation = Rotation * Quaternion.Euler(Demand.pitch * turn, Demand.yaw * turn, -Demand.roll * turn);
                Vector3 desired = Rotation * new Vector3(Demand.strafe / 1000f * SideThrust, Demand.lift / 1000f * SideThrust, Throttle) * NebulaSpaceDefinition.MaxSpeed;
                Velocity = Vector3.MoveTowards(Velocity, desired, NebulaSpaceDefinition.Acceleration * dt);
            }
            else
            {
                Throttle = 0f;
                Velocity = -up * ClimbSpeed;
                Rotation = Quaternion.LookRotation(Tangent(Rotation * Vector3.forward, up), up);
            }
            Position += Velocity * dt;
            float ground = NebulaSpaceDefinition.Radius(Body) + NebulaSpaceDefinition.GroundClearance;
            if ((Position - NebulaSpaceDefinition.Center(Body)).magnitude <= ground)
            {
                Position = NebulaSpaceDefinition.Center(Body) + up * ground;
                Velocity -= up * Mathf.Min(0f, Vector3.Dot(Velocity, up));
                if (Mode == Landing)
                {
                    Mode = Docked;
                    Velocity = Vector3.zero;
                }
            }
        }

        /// <summary>The snapshot the client reads (ProvidenceClient.Receive), at the server's tick.</summary>
        public ProvidenceSnapshot Snapshot(uint tick, int result)
        {
            return new ProvidenceSnapshot
            {
                version = NebulaSpaceDefinition.Version, ship = Ship, pilot = Seats[0], generation = Generation,
                sequence = Sequence, tick = tick, mode = Mode, body = Body, result = result,
                x = Position.x, y = Position.y, z = Position.z,
                qx = Rotation.x, qy = Rotation.y, qz = Rotation.z, qw = Rotation.w,
                vx = Velocity.x, vy = Velocity.y, vz = Velocity.z,
                exitX = Exit.x, exitY = Exit.y, exitZ = Exit.z,
                passenger1 = Seats[1], passenger2 = Seats[2], passenger3 = Seats[3], passenger4 = Seats[4], passenger5 = Seats[5],
                throttle = Throttle,
            };
        }
    }
}
