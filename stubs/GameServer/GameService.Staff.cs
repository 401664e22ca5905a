// Staff commands: warps and teleports, summons, announce, MOTD, kick, locate, the special states (marker,
// invisibility, invulnerability, mute), tasks and missions completed, a nano's power given and the reward rates,
// answered as the client reads each answer.
using System.Linq;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_GOTO = 0x13000014;              // PriteLioChat.CheckCheatKey /warp, /goto
        const uint CL2FE_REQ_NPC_SUMMON = 0x13000045;           // PriteLioChat.CheckCheatKey /summon
        const uint CL2FE_GM_REQ_KICK_PLAYER = 0x1300006C;       // PriteLioChat.CheckCheatKey /kick_i, /kick_ui, /kick_n
        const uint CL2FE_GM_REQ_PC_ANNOUNCE = 0x1300006F;       // PriteLioChat.CheckCheatKey /announce
        const uint CL2FE_GM_REQ_PC_MOTD_REGISTER = 0x13000072;  // PriteLioChat.CheckCheatKey /motd
        const uint CL2FE_REQ_PC_WARP_TO_PC = 0x13000057;        // PriteLioChat.CheckCheatKey /warptopc
        const uint CL2FE_GM_REQ_TARGET_PC_TELEPORT = 0x1300006D;    // PriteLioChat.CheckCheatKey /teleport*, /unstick*
        const uint CL2FE_GM_REQ_PC_LOCATION = 0x1300006E;       // PriteLioChat.CheckCheatKey /locate_*
        const uint CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH = 0x1300006A;       // PriteLioChat.CheckCheatKey /gmmarker, /invisible, /invulnerable
        const uint CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF = 0x13000082; // PriteLioChat.CheckCheatKey /mute_*
        const uint CL2FE_REQ_NPC_GROUP_SUMMON = 0x13000056;     // PriteLioChat.CheckCheatKey /groupsummon
        const uint CL2FE_REQ_NPC_UNSUMMON = 0x13000046;         // PriteLioChat.CheckCheatKey /unsummon
        const uint CL2FE_REQ_SHINY_SUMMON = 0x13000061;         // PriteLioChat.CheckCheatKey /summonshiny
        const uint CL2FE_REQ_PC_MISSION_COMPLETE = 0x13000076, CL2FE_REQ_PC_TASK_COMPLETE = 0x13000077;    // PriteLioChat.CheckCheatKey /mission, /task
        const uint CL2FE_REQ_PC_GIVE_NANO_SKILL = 0x13000048;   // PriteLioChat.CheckCheatKey /nanoskill
        const uint CL2FE_GM_REQ_REWARD_RATE = 0x130000A3;       // PriteLioChat.CheckCheatKey /rateF, /rateT
        const uint FE2CL_NPC_EXIT = 0x3100000C;                 // GameFrame.ReceivePacket: NpcContainer.DelayDeleteNpc
        const uint FE2CL_REP_PC_GOTO_SUCC = 0x31000031;         // GameFrame.ReceivePacket: loads the world around the new place
        const uint FE2CL_REP_PC_SPECIAL_STATE_SWITCH_SUCC = 0x310000C3, FE2CL_PC_SPECIAL_STATE_CHANGE = 0x310000C4; // GameFrame.ReceivePacket: the own Status, another player's
        const uint FE2CL_GM_REP_PC_LOCATION = 0x310000C7;       // GameFrame.ReceivePacket: a message box with the place
        const uint FE2CL_ANNOUNCE_MSG = 0x310000C2;             // GameFrame.ReceivePacket: a banner for its time
        /// <summary>cnMainGame's errors of a staff command: the player named is not in the shard, a map that is not the shard's.</summary>
        const int NoTarget = 10, NoMap = 11;
        /// <summary>The special state a duel's hits spare (/invulnerable).</summary>
        const sbyte Invulnerable = 4;
        /// <summary>The reward kinds as cnMainGame names the rates (0 is all of them), and the rates' types (/rateT, /rateF).</summary>
        const int CombatReward = 1, QuestReward = 2, RaceReward = 4, TarosRate = 0, FusionMatterRate = 1;
        /// <summary>
        /// The HP of a summoned NPC: the server has no NPC table, so the HP of the settings' NPC of the
        /// type, else this.
        /// </summary>
        public const int SummonedNpcHP = 100;

        /// <summary>The reward rates in percent, of taros and of fusion matter, by reward kind.</summary>
        readonly int[][] rewardRates = { new[] { 100, 100, 100, 100, 100 }, new[] { 100, 100, 100, 100, 100 } };

        bool IsStaff(Session s)
        {
            return settings.StaffAccounts.Contains(s.Account.Id);
        }

        /// <summary>
        /// The player a staff command names (by world id, name or character uid, as eTargetSearchBy 0, 1, 2 say); when
        /// none is in the shard, the staff member is told so.
        /// </summary>
        Session Target(Session s, int by, int id, long uid, string first, string last)
        {
            Session target = world.Find(o => by == 0 ? o.Selected.Id == id : by == 2 ? o.Selected.Uid == uid
                : o.Selected.Style.szFirstName == first && o.Selected.Style.szLastName == last);
            if (target == null) Send(s, (uint)FEPacketType.P_FE2CL_ERROR, new sP_FE2CL_ERROR { iErrorCode = NoTarget });
            return target;
        }

        /// <summary>
        /// The player goes to the place: its client loads the world there and clears what was around it, which comes
        /// to it again; the other players of its channel see it leave and stand there.
        /// </summary>
        void Place(Session s, int x, int y, int z)
        {
            OutOfSight(s);
            s.Selected.X = x;
            s.Selected.Y = y;
            s.Selected.Z = z;
            Send(s, FE2CL_REP_PC_GOTO_SUCC, new sP_FE2CL_REP_PC_GOTO_SUCC { iX = x, iY = y, iZ = z });
            SendAround(s);
            InSight(s);
        }

        /// <summary>The player goes where the request says.</summary>
        void Warp(Session s, sP_CL2FE_REQ_PC_GOTO req)
        {
            if (IsStaff(s)) Place(s, req.iToX, req.iToY, req.iToZ);
        }

        /// <summary>The staff member goes to the player with the world id.</summary>
        void WarpToPc(Session s, sP_CL2FE_REQ_PC_WARP_TO_PC req)
        {
            if (!IsStaff(s)) return;
            Session target = Target(s, 0, req.iPC_ID, 0, null, null);
            if (target != null) Place(s, target.Selected.X, target.Selected.Y, target.Selected.Z);
        }

        /// <summary>
        /// The player named goes, by eTeleportType: 0 to the place given, 1 to a place of a map (the stand-in's shard is
        /// map 0 alone), 2 to the staff member, 3 to the goal player named, 4 unstuck, to where a new character starts.
        /// Its client gets the teleport's success too (which closes a transport window).
        /// </summary>
        void Teleport(Session s, sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT req)
        {
            if (!IsStaff(s)) return;
            Session target = Target(s, req.eTargetPCSearchBy, req.iTargetPC_ID, req.iTargetPC_UID, req.szTargetPC_FirstName, req.szTargetPC_LastName);
            if (target == null) return;
            switch (req.eTeleportType)
            {
                case 0: Place(target, req.iToX, req.iToY, req.iToZ); break;
                case 1:
                    if (req.iToMap != 0)
                    {
                        Send(s, (uint)FEPacketType.P_FE2CL_ERROR, new sP_FE2CL_ERROR { iErrorCode = NoMap });
                        return;
                    }
                    goto case 0;
                case 2: Place(target, s.Selected.X, s.Selected.Y, s.Selected.Z); break;
                case 3:
                    Session goal = Target(s, req.eGoalPCSearchBy, req.iGoalPC_ID, req.iGoalPC_UID, req.szGoalPC_FirstName, req.szGoalPC_LastName);
                    if (goal == null) return;
                    Place(target, goal.Selected.X, goal.Selected.Y, goal.Selected.Z);
                    break;
                case 4: Place(target, Character.StartX, Character.StartY, 0); break;
                default: return;
            }
            SendBare(target, (uint)FECL_TYPE.P_FE2CL_GM_REP_PC_TELEPORT_SUCC);
        }

        /// <summary>Where the player named stands (its channel as the shard), as the staff member's message box shows it.</summary>
        void Locate(Session s, sP_CL2FE_GM_REQ_PC_LOCATION req)
        {
            if (!IsStaff(s)) return;
            Session target = Target(s, req.eTargetSearchBy, req.iTargetPC_ID, req.iTargetPC_UID, req.szTargetPC_FirstName, req.szTargetPC_LastName);
            if (target == null) return;
            Character c = target.Selected;
            Send(s, FE2CL_GM_REP_PC_LOCATION, new sP_FE2CL_GM_REP_PC_LOCATION
            {
                iTargetPC_UID = c.Uid, iTargetPC_ID = c.Id, szTargetPC_FirstName = c.Style.szFirstName, szTargetPC_LastName = c.Style.szLastName,
                iShardID = ChannelOf(c), iX = c.X, iY = c.Y, iZ = c.Z,
            });
        }

        /// <summary>The staff member's marker (1), invisibility (2) or invulnerability (4) goes on, or off when it was on.</summary>
        void SpecialStateSwitch(Session s, sP_CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH req)
        {
            if (IsStaff(s)) SetSpecialState(s, req.iSpecialStateFlag, (s.Selected.SpecialState & req.iSpecialStateFlag) == 0);
        }

        /// <summary>The player named gets the state (the mute, 64) on or off, as iONOFF says.</summary>
        void SpecialStateOnOff(Session s, sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF req)
        {
            if (!IsStaff(s)) return;
            Session target = Target(s, req.eTargetSearchBy, req.iTargetPC_ID, req.iTargetPC_UID, req.szTargetPC_FirstName, req.szTargetPC_LastName);
            if (target != null) SetSpecialState(target, req.iSpecialStateFlag, req.iONOFF == 1);
        }

        /// <summary>
        /// The player's own client takes the new state (the marker's effect; a muted player's chat is held back), the
        /// other players of its channel see it (an invisible player's avatar hidden); the duels spare an invulnerable one.
        /// </summary>
        void SetSpecialState(Session s, sbyte flag, bool on)
        {
            Character c = s.Selected;
            c.SpecialState = (sbyte)(on ? c.SpecialState | flag : c.SpecialState & ~flag);
            Send(s, FE2CL_REP_PC_SPECIAL_STATE_SWITCH_SUCC, new sP_FE2CL_REP_PC_SPECIAL_STATE_SWITCH_SUCC { iPC_ID = c.Id, iSpecialState = c.SpecialState, iReqSpecialStateFlag = flag });
            ToOthers(s, FE2CL_PC_SPECIAL_STATE_CHANGE, new sP_FE2CL_PC_SPECIAL_STATE_CHANGE { iPC_ID = c.Id, iSpecialState = c.SpecialState, iReqSpecialStateFlag = flag });
        }

        /// <summary>The NPCs of the type appear a step apart in front of the summoner.</summary>
        void Summon(Session s, sP_CL2FE_REQ_NPC_SUMMON req)
        {
            if (!IsStaff(s)) return;
            for (int i = 0; i < req.iNPCCnt; i++) SummonNpc(s, req.iNPCType, i + 1);
        }

        /// <summary>The members of the NPC group (the settings' NpcGroups, as the client's NPC group table) appear a step apart in front of the summoner.</summary>
        void GroupSummon(Session s, sP_CL2FE_REQ_NPC_GROUP_SUMMON req)
        {
            ServerSettings.NpcGroupSetting group = settings.NpcGroups.Find(g => g.Id == req.iNPCGroupType);
            if (!IsStaff(s) || group == null) return;
            for (int i = 0; i < group.Members.Count; i++) SummonNpc(s, group.Members[i], i + 1);
        }

        /// <summary>An NPC of the type appears the steps in front of the summoner, and enters for every player.</summary>
        void SummonNpc(Session s, int type, int steps)
        {
            ServerSettings.NpcSetting like = settings.Npcs.Find(n => n.Type == type);
            int id = npcs.Keys.DefaultIfEmpty(0).Max() + 1;
            var npc = new Npc(new ServerSettings.NpcSetting
            {
                Id = id, Type = type, HP = like != null ? like.HP : SummonedNpcHP,
                X = s.Selected.X + 200 * steps, Y = s.Selected.Y, Z = s.Selected.Z, Angle = s.Selected.Angle,
            });
            npcs[id] = npc;
            foreach (Session other in world)
                Send(other, FE2CL_NPC_ENTER, new sP_FE2CL_NPC_ENTER { NPCAppearanceData = npc.Data });
        }

        /// <summary>The NPC leaves the world, for every player.</summary>
        void Unsummon(Session s, sP_CL2FE_REQ_NPC_UNSUMMON req)
        {
            if (!IsStaff(s) || !npcs.Remove(req.iNPC_ID)) return;
            foreach (Session other in world) Send(other, FE2CL_NPC_EXIT, new sP_FE2CL_NPC_EXIT { iNPC_ID = req.iNPC_ID });
        }

        /// <summary>A shiny of the type appears where the summoner asks, for every player, to be picked up as the world's are.</summary>
        void ShinySummon(Session s, sP_CL2FE_REQ_SHINY_SUMMON req)
        {
            if (!IsStaff(s)) return;
            var shiny = new ServerSettings.ThingSetting { Id = settings.Shinies.Select(t => t.Id).DefaultIfEmpty(0).Max() + 1, Type = req.iShinyType, X = req.iX, Y = req.iY, Z = req.iZ };
            settings.Shinies.Add(shiny);
            foreach (Session other in world) Send(other, FE2CL_SHINY_ENTER, ShinyEnter(shiny));
        }

        /// <summary>A task in play ends as at its NPC, its kills counted done: the end's answer and the reward.</summary>
        void TaskComplete(Session s, sP_CL2FE_REQ_PC_TASK_COMPLETE req)
        {
            if (!IsStaff(s)) return;
            var t = settings.Tasks.Find(x => x.Id == req.iTaskNum);
            if (t != null && s.Selected.Tasks.Contains(req.iTaskNum)) s.Selected.TaskKills[req.iTaskNum] = t.Kills;
            TaskEnd(s, new sP_CL2FE_REQ_PC_TASK_END { iTaskNum = req.iTaskNum });
        }

        /// <summary>
        /// The mission is cleared (the next enter's quest flags); its last task, when in play, ends with no reward, so
        /// that the client's journal holds the mission cleared.
        /// </summary>
        void MissionComplete(Session s, sP_CL2FE_REQ_PC_MISSION_COMPLETE req)
        {
            Character c = s.Selected;
            if (!IsStaff(s) || req.iMissionNum <= 0) return;
            if (!c.ClearedMissions.Contains(req.iMissionNum)) c.ClearedMissions.Add(req.iMissionNum);
            foreach (int task in c.Tasks.FindAll(x => settings.Tasks.Exists(t => t.Id == x && t.Mission == req.iMissionNum)))
            {
                c.Tasks.Remove(task);
                c.TaskKills.Remove(task);
                Send(s, FE2CL_REP_PC_TASK_END_SUCC, new sP_FE2CL_REP_PC_TASK_END_SUCC { iTaskNum = task });
            }
        }

        /// <summary>The nano takes the power, as a tune gives it.</summary>
        void GiveNanoSkill(Session s, sP_CL2FE_REQ_PC_GIVE_NANO_SKILL req)
        {
            if (IsStaff(s)) NanoTune(s, new sP_CL2FE_REQ_NANO_TUNE { iNanoID = req.iNanoID, iTuneID = (short)req.iNanoSkillID });
        }

        /// <summary>
        /// The reward rates of the type (0 taros, 1 fusion matter): a set changes the kind's (kind 0, all kinds'), in
        /// percent; the answer lists both types' rates, which the kills', quests' and races' rewards are reckoned by.
        /// </summary>
        void RewardRate(Session s, sP_CL2FE_GM_REQ_REWARD_RATE req)
        {
            int kind = req.iRewardRateIndex;
            if (!IsStaff(s) || req.iRewardType < TarosRate || req.iRewardType > FusionMatterRate || kind < 0 || kind >= rewardRates[0].Length) return;
            for (int i = 0; i < rewardRates[0].Length && req.iGetSet == 1; i++)
                if (kind == 0 || kind == i) rewardRates[req.iRewardType][i] = req.iSetRateValue;
            Send(s, (uint)FEPacketType.P_FE2CL_GM_REP_REWARD_RATE_SUCC, new sP_FE2CL_GM_REP_REWARD_RATE_SUCC { afRewardRate_Taros = rewardRates[TarosRate], afRewardRate_FusionMatter = rewardRates[FusionMatterRate] });
        }

        /// <summary>A reward of the kind, of taros or fusion matter, at its rate.</summary>
        int Rated(int amount, int type, int kind)
        {
            return amount * rewardRates[type][kind] / 100;
        }

        /// <summary>The announcement shows for every player in the shard, for the time asked.</summary>
        void Announce(Session s, sP_CL2FE_GM_REQ_PC_ANNOUNCE req)
        {
            if (!IsStaff(s)) return;
            var banner = new sP_FE2CL_ANNOUNCE_MSG { iAnnounceType = req.iAnnounceType, iDuringTime = req.iDuringTime, szAnnounceMsg = req.szAnnounceMsg };
            foreach (Session other in world) Send(other, FE2CL_ANNOUNCE_MSG, banner);
        }

        /// <summary>The message of the day shows in every player's chat.</summary>
        void Motd(Session s, sP_CL2FE_GM_REQ_PC_MOTD_REGISTER req)
        {
            if (!IsStaff(s)) return;
            var motd = new sP_FE2CL_PC_MOTD_LOGIN { szSystemMsg = req.szSystemMsg };
            foreach (Session other in world) Send(other, (uint)FEPacketType.P_FE2CL_PC_MOTD_LOGIN, motd);
        }

        /// <summary>The player named is told its game is over and leaves the shard.</summary>
        void Kick(Session s, sP_CL2FE_GM_REQ_KICK_PLAYER req)
        {
            if (!IsStaff(s)) return;
            Session target = Target(s, req.eTargetSearchBy, req.iTargetPC_ID, req.iTargetPC_UID, req.szTargetPC_FirstName, req.szTargetPC_LastName);
            if (target == null) return;
            Send(target, FE2CL_REP_PC_EXIT_SUCC, new sP_FE2CL_REP_PC_EXIT_SUCC { iExitCode = 1 });
            Leave(target);
        }
    }
}
