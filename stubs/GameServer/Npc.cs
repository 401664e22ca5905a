// An NPC of the shard as the server keeps it: its appearance (with the HP that attacks lower) and
// the vendor it runs.
namespace GameServer
{
    public class Npc
    {
        public sNPCAppearanceData Data;
        public int VendorId;

        public Npc(ServerSettings.NpcSetting n)
        {
            Data = new sNPCAppearanceData
            {
                iNPC_ID = n.Id,
                iNPCType = n.Type,
                iHP = n.HP,
                iX = n.X,
                iY = n.Y,
                iZ = n.Z,
                iAngle = n.Angle,
            };
            VendorId = n.VendorId;
        }
    }
}
