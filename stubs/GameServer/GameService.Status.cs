// The character's own values: the staff command that sets one (health, batteries, fusion matter, taros,
// speed, jump), revival after a defeat, and the inventory pose. Ids are the literals PriteLioChat.CheckCheatKey and GameFrame.ReceivePacket use.
namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_GM_REQ_PC_SET_VALUE = 0x1300006B;  // PriteLioChat.CheckCheatKey: /health, /batteryW, /batteryN, /fusionmatter, /taros, /speed, /jump
        const uint FE2CL_GM_REP_PC_SET_VALUE = 0x310000C5;  // GameFrame.ReceivePacket: cnOwnAvatarStatus.ReceiveSetPCValue
        const uint FE2CL_PC_REGEN = 0x31000099;             // GameFrame.ReceivePacket: UserMoveController.ReceiveRegen
        /// <summary>The HP gained with each level (the client's avatar table: m_iHpUp).</summary>
        public const int HPPerLevel = 50;

        /// <summary>A character's full HP at its level, as the client's avatar table gives it (m_iMaxHP).</summary>
        public static int MaxHP(int level) { return StartHP + HPPerLevel * (level - 1); }

        /// <summary>
        /// For a staff account: the value of the type (1 HP, 2 weapon battery, 3 nano battery, 4 fusion matter,
        /// 5 taros, 6 run speed, 7 jump height) is the character's from now on, where the server keeps it; a
        /// negative amount or an unknown type is refused with no answer.
        /// </summary>
        void SetValue(Session s, sP_CL2FE_GM_REQ_PC_SET_VALUE req)
        {
            Character c = s.Selected;
            if (!settings.StaffAccounts.Contains(s.Account.Id) || req.iSetValue < 0 || req.iSetValueType < 1 || req.iSetValueType > 7) return;
            switch (req.iSetValueType)
            {
                case 1: c.HP = System.Math.Min(req.iSetValue, MaxHP(c.Level)); break;
                case 2: c.BatteryW = req.iSetValue; break;
                case 3: c.BatteryN = req.iSetValue; break;
                case 4: c.FusionMatter = req.iSetValue; break;
                case 5: c.Taros = req.iSetValue; break;
            }
            Send(s, FE2CL_GM_REP_PC_SET_VALUE, new sP_FE2CL_GM_REP_PC_SET_VALUE { iSetValueType = req.iSetValueType, iSetValue = req.iSetValueType == 1 ? c.HP : req.iSetValue });
        }

        /// <summary>
        /// A defeated character stands again with full HP where it fell (the server has no revival points), and the
        /// other players see it standing; a character still standing gets no answer.
        /// </summary>
        void Regen(Session s, sP_CL2FE_REQ_PC_REGEN req)
        {
            Character c = s.Selected;
            if (c.HP > 0) return;
            c.HP = MaxHP(c.Level);
            var data = new sPCRegenData { iHP = c.HP, iX = c.X, iY = c.Y, iZ = c.Z, iActiveNanoSlotNum = c.ActiveNano, Nanos = new sNano[3] };
            for (int i = 0; i < 3; i++) if (c.NanoSlots[i] > 0) data.Nanos[i] = c.Nanos[c.NanoSlots[i]];
            Send(s, (uint)sPacketType.FE2CL_REP_PC_REGEN_SUCC, new sP_FE2CL_REP_PC_REGEN_SUCC { PCRegenData = data, iFusionMatter = c.FusionMatter });
            ToOthers(s, FE2CL_PC_REGEN, new sP_FE2CL_PC_REGEN { PCRegenDataForOtherPC = new sPCRegenDataForOtherPC { iPC_ID = c.Id, iHP = c.HP, iX = c.X, iY = c.Y, iZ = c.Z } });
        }

        /// <summary>
        /// The inventory pose (0x10) switches on or off as the client opens or closes a screen that shows it (GameFrame,
        /// NpcIconMode, ResurrectMode): the other players see the avatar in it or out of it. It ends when the player leaves.
        /// </summary>
        void PoseSwitch(Session s, sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH req)
        {
            if (req.iSpecialStateFlag == (sbyte)eCSTATE.OVER_SPECIAL1)
                SetSpecialState(s, req.iSpecialStateFlag, (s.Selected.SpecialState & req.iSpecialStateFlag) == 0);
        }
    }
}
