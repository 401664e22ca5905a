// A Providence jet as the server keeps it: where it is docked and flies (client metres, as its snapshots carry them),
// who sits in it (its pilot and five passengers), and one flight step from its pilot's controls.
using System.Numerics;

namespace GameServer
{
    public class Jet
    {
        // The client's flight constants (NebulaSpaceDefinition): top speed, acceleration, turn rate; a tick is 0.05 s.
        public const float MaxSpeed = 90f, Acceleration = 24f, RotationSpeed = 60f, Tick = 0.05f;

        public int Ship, Body, Pilot, Mode, Result;
        public int[] Passengers = new int[5];
        public uint Generation = 1, Sequence, Ticks = 1;
        public Vector3 Position, Velocity;
        public Quaternion Rotation = Quaternion.Identity;
        public float Speed, Throttle;

        public Jet(int ship, ServerSettings.ThingSetting dock)
        {
            Ship = ship;
            Body = dock.Type;
            Position = new Vector3(dock.X / 100f, dock.Z / 100f, dock.Y / 100f);
        }

        /// <summary>
        /// One tick of free flight: the demands (-1000..1000, throttle 0..1000) turn the jet at up to the turn rate about
        /// its own axes, its speed goes toward the throttle's share of the top speed, lift and strafe move it up and
        /// sideways at up to a tenth of the top speed.
        /// </summary>
        public void Fly(ProvidenceInput input)
        {
            float turn = RotationSpeed * Tick * (float)System.Math.PI / 180f / 1000f;
            Rotation = Quaternion.Normalize(Rotation * Quaternion.CreateFromYawPitchRoll(input.yaw * turn, input.pitch * turn, input.roll * turn));
            Throttle = System.Math.Clamp(input.throttle, 0, 1000) / 1000f;
            float target = Throttle * MaxSpeed, step = Acceleration * Tick;
            Speed += System.Math.Clamp(target - Speed, -step, step);
            Velocity = Vector3.Transform(Vector3.UnitZ, Rotation) * Speed
                + Vector3.Transform(Vector3.UnitY, Rotation) * (input.lift / 1000f * MaxSpeed / 10f)
                + Vector3.Transform(Vector3.UnitX, Rotation) * (input.strafe / 1000f * MaxSpeed / 10f);
            Position += Velocity * Tick;
            Sequence = input.sequence;
            Ticks++;
        }

        /// <summary>Whether the player sits in the jet, as its pilot or a passenger.</summary>
        public bool Seated(int id) { return Pilot == id || System.Array.IndexOf(Passengers, id) >= 0; }

        /// <summary>The player, seated, gets out of the docked jet.</summary>
        public void Leave(int id)
        {
            if (Pilot == id) Pilot = 0;
            else Passengers[System.Array.IndexOf(Passengers, id)] = 0;
            Ticks++;
        }

        /// <summary>
        /// Set down on the ground of the body it flies nearest, under where it flies, as high over the body's radius as
        /// its home dock (the client's ground clearance; NebulaSpaceDefinition), level and still, its seats empty.
        /// </summary>
        public void Land()
        {
            Body = NebulaPlanetKinematics.SelectBody(new UnityEngine.Vector3(Position.X, Position.Y, Position.Z), Body);
            UnityEngine.Vector3 c = NebulaSpaceDefinition.Center(Body);
            Vector3 center = new Vector3(c.x, c.y, c.z);
            Position = center + Vector3.Normalize(Position - center) * (NebulaSpaceDefinition.Radius(Body) + NebulaSpaceDefinition.GroundClearance);
            Rotation = Quaternion.Identity;
            Velocity = Vector3.Zero;
            Speed = Throttle = 0f;
            Mode = Pilot = 0;
            Passengers = new int[5];
            Ticks++;
        }

        public ProvidenceSnapshot Snapshot()
        {
            Vector3 exit = Position + Vector3.Transform(Vector3.UnitX, Rotation) * 4f;
            return new ProvidenceSnapshot
            {
                version = 3, ship = Ship, pilot = Pilot, generation = Generation, sequence = Sequence, tick = Ticks, mode = Mode, body = Body,
                result = Result, x = Position.X, y = Position.Y, z = Position.Z, qx = Rotation.X, qy = Rotation.Y, qz = Rotation.Z, qw = Rotation.W,
                vx = Velocity.X, vy = Velocity.Y, vz = Velocity.Z, exitX = exit.X, exitY = exit.Y, exitZ = exit.Z, throttle = Throttle,
                passenger1 = Passengers[0], passenger2 = Passengers[1], passenger3 = Passengers[2], passenger4 = Passengers[3], passenger5 = Passengers[4],
            };
        }
    }
}
