// Vehicles: getting on the vehicle worn in the vehicle slot (V) and off it again.
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_VEHICLE_ON = 0x1300009F, CL2FE_REQ_PC_VEHICLE_OFF = 0x130000A0;   // cnAvatarAttack.VehicleToggle
        const uint FE2CL_PC_VEHICLE_ON_SUCC = 0x31000122, FE2CL_PC_VEHICLE_ON_FAIL = 0x31000123;   // GameFrame.ReceivePacket's cases
        const uint FE2CL_PC_VEHICLE_OFF_SUCC = 0x31000124, FE2CL_PC_VEHICLE_OFF_FAIL = 0x31000125;
        const int VehicleSlot = 8, VehicleItem = 10;

        readonly HashSet<Character> riding = new HashSet<Character>();

        /// <summary>On only with a vehicle worn in the vehicle slot.</summary>
        void VehicleOn(Session s)
        {
            sItemBase vehicle = s.Selected.Worn[VehicleSlot];
            if (vehicle.iID == 0 || vehicle.iType != VehicleItem)
                Send(s, FE2CL_PC_VEHICLE_ON_FAIL, new sP_FE2CL_PC_VEHICLE_ON_FAIL { iErrorCode = 1 });
            else
            {
                riding.Add(s.Selected);
                Send(s, FE2CL_PC_VEHICLE_ON_SUCC, new sP_FE2CL_PC_VEHICLE_ON_SUCC());
            }
        }

        /// <summary>Off only while riding.</summary>
        void VehicleOff(Session s)
        {
            if (riding.Remove(s.Selected)) Send(s, FE2CL_PC_VEHICLE_OFF_SUCC, new sP_FE2CL_PC_VEHICLE_OFF_SUCC());
            else Send(s, FE2CL_PC_VEHICLE_OFF_FAIL, new sP_FE2CL_PC_VEHICLE_OFF_FAIL { iErrorCode = 1 });
        }
    }
}
