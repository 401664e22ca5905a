// Staff commands: warp, summon, announce, MOTD and kick, answered as the client reads each answer.
namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_GOTO = 0x13000014;              // PriteLioChat.6 /warp, /goto
        const uint CL2FE_REQ_NPC_SUMMON = 0x13000045;           // PriteLioChat.6 /summon
        const uint CL2FE_GM_REQ_KICK_PLAYER = 0x1300006C;       // PriteLioChat.6 /kick_i, /kick_ui, /kick_n
        const uint CL2FE_GM_REQ_PC_ANNOUNCE = 0x1300006F;       // PriteLioChat.6 /announce
        const uint CL2FE_GM_REQ_PC_MOTD_REGISTER = 0x13000072;  // PriteLioChat.6 /motd
        const uint FE2CL_REP_PC_GOTO_SUCC = 0x31000031;         // GameFrame.4: loads the world around the new place
        const uint FE2CL_ANNOUNCE_MSG = 0x310000C2;             // GameFrame.4: a banner for its time
        /// <summary>
        /// The HP of a summoned NPC: the server has no NPC table, so the HP of the settings' NPC of the
        /// type, else this.
        /// </summary>
        public const int SummonedNpcHP = 100;

        /// <summary>The player goes where the request says; its client loads the world there.</summary>
        void Warp(Session s, sP_CL2FE_REQ_PC_GOTO req)
        {
            if (!settings.StaffAccounts.Contains(s.Account.Id)) return;
            s.Selected.X = req.iToX;
            s.Selected.Y = req.iToY;
            s.Selected.Z = req.iToZ;
            Send(s, FE2CL_REP_PC_GOTO_SUCC, new sP_FE2CL_REP_PC_GOTO_SUCC { iX = req.iToX, iY = req.iToY, iZ = req.iToZ });
        }

        /// <summary>The NPCs of the type appear a step apart in front of the summoner, and enter for every player.</summary>
        void Summon(Session s, sP_CL2FE_REQ_NPC_SUMMON req)
        {
            if (!settings.StaffAccounts.Contains(s.Account.Id)) return;
            ServerSettings.NpcSetting like = settings.Npcs.Find(n => n.Type == req.iNPCType);
            for (int i = 0; i < req.iNPCCnt; i++)
            {
                int id = 1;
                foreach (int used in npcs.Keys) if (used >= id) id = used + 1;
                var npc = new Npc(new ServerSettings.NpcSetting
                {
                    Id = id, Type = req.iNPCType, HP = like != null ? like.HP : SummonedNpcHP,
                    X = s.Selected.X + 200 * (i + 1), Y = s.Selected.Y, Z = s.Selected.Z, Angle = s.Selected.Angle,
                });
                npcs[id] = npc;
                foreach (Session other in world)
                    Send(other, FE2CL_NPC_ENTER, new sP_FE2CL_NPC_ENTER { NPCAppearanceData = npc.Data });
            }
        }

        /// <summary>The announcement shows for every player in the shard, for the time asked.</summary>
        void Announce(Session s, sP_CL2FE_GM_REQ_PC_ANNOUNCE req)
        {
            if (!settings.StaffAccounts.Contains(s.Account.Id)) return;
            var banner = new sP_FE2CL_ANNOUNCE_MSG { iAnnounceType = req.iAnnounceType, iDuringTime = req.iDuringTime, szAnnounceMsg = req.szAnnounceMsg };
            foreach (Session other in world) Send(other, FE2CL_ANNOUNCE_MSG, banner);
        }

        /// <summary>The message of the day shows in every player's chat.</summary>
        void Motd(Session s, sP_CL2FE_GM_REQ_PC_MOTD_REGISTER req)
        {
            if (!settings.StaffAccounts.Contains(s.Account.Id)) return;
            var motd = new sP_FE2CL_PC_MOTD_LOGIN { szSystemMsg = req.szSystemMsg };
            foreach (Session other in world) Send(other, (uint)FEPacketType.P_FE2CL_PC_MOTD_LOGIN, motd);
        }

        /// <summary>
        /// The player named (by world id, character uid or name, as eTargetSearchBy 0, 2, 1 say) is
        /// told its game is over and leaves the shard.
        /// </summary>
        void Kick(Session s, sP_CL2FE_GM_REQ_KICK_PLAYER req)
        {
            if (!settings.StaffAccounts.Contains(s.Account.Id)) return;
            Session target = world.Find(o =>
                req.eTargetSearchBy == 0 ? o.Selected.Id == req.iTargetPC_ID
                : req.eTargetSearchBy == 2 ? o.Selected.Uid == req.iTargetPC_UID
                : o.Selected.Style.szFirstName == req.szTargetPC_FirstName && o.Selected.Style.szLastName == req.szTargetPC_LastName);
            if (target == null) return;
            Send(target, FE2CL_REP_PC_EXIT_SUCC, new sP_FE2CL_REP_PC_EXIT_SUCC { iExitCode = 1 });
            Leave(target);
        }
    }
}
