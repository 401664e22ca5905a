// Missions: the tasks a character runs, kept in the server (the enter reply's nine running-quest
// slots), the kills that count for them and the reward that ends them. Ids are the literals
// cnMissionManager, cnMissionJournal and GameFrame.ReceivePacket use.
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_TASK_START = 0x1300000B, CL2FE_REQ_PC_TASK_END = 0x1300000C, CL2FE_REQ_PC_TASK_STOP = 0x13000012;
        const uint CL2FE_REQ_PC_KILL_QUEST_NPCs = 0x13000116;       // cnMissionManager: an NPC felled that a task hunts
        const uint FE2CL_REP_PC_TASK_START_SUCC = 0x3100001C, FE2CL_REP_PC_TASK_START_FAIL = 0x3100001D;
        const uint FE2CL_REP_PC_TASK_END_SUCC = 0x3100001E, FE2CL_REP_PC_TASK_END_FAIL = 0x3100001F;
        const uint FE2CL_REP_PC_TASK_STOP_SUCC = 0x3100002D, FE2CL_REP_PC_TASK_STOP_FAIL = 0x3100002E;
        const uint FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC = 0x31000034;  // GameFrame.ReceivePacket: the mission manager's kill count
        const uint FE2CL_REP_REWARD_ITEM = 0x3100007C;              // GameFrame.ReceivePacket: totals and the items given
        /// <summary>sPCLoadData2CL.aRunningQuest holds nine.</summary>
        public const int RunningTasks = 9;

        /// <summary>The enter reply's running quests: each task in play, the NPC type it hunts and the kills counted for it.</summary>
        sRunningQuest[] RunningQuests(Character c)
        {
            var quests = new sRunningQuest[RunningTasks];
            for (int i = 0; i < c.Tasks.Count; i++)
            {
                var t = settings.Tasks.Find(x => x.Id == c.Tasks[i]);
                quests[i] = new sRunningQuest { m_aCurrTaskID = c.Tasks[i], m_aKillNPCID = new int[3], m_aKillNPCCount = new int[3] };
                if (t != null) { quests[i].m_aKillNPCID[0] = t.EnemyType; quests[i].m_aKillNPCCount[0] = c.TaskKills[c.Tasks[i]]; }
            }
            return quests;
        }

        void TaskStart(Session s, sP_CL2FE_REQ_PC_TASK_START req)
        {
            var tasks = s.Selected.Tasks;
            if (req.iTaskNum <= 0 || tasks.Contains(req.iTaskNum) || tasks.Count >= RunningTasks)
            {
                Send(s, FE2CL_REP_PC_TASK_START_FAIL, new sP_FE2CL_REP_PC_TASK_START_FAIL { iTaskNum = req.iTaskNum });
                return;
            }
            tasks.Add(req.iTaskNum);
            s.Selected.TaskKills[req.iTaskNum] = 0;
            Send(s, FE2CL_REP_PC_TASK_START_SUCC, new sP_FE2CL_REP_PC_TASK_START_SUCC { iTaskNum = req.iTaskNum });
        }

        /// <summary>The client's word that it felled the NPC (its id after the request's fixed part): the kill counts for its type.</summary>
        void KillQuestNpc(Session s, csSocketData p)
        {
            Npc n;
            if (npcs.TryGetValue(Get<int>(p, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_KILL_QUEST_NPCs))), out n) && n.Data.iHP == 0) TaskKill(s, n.Data.iNPCType);
        }

        /// <summary>
        /// A kill of the NPC type counts for each task in play that hunts it and still needs kills; the client
        /// counts it down for its tasks of that type (cnMissionManager).
        /// </summary>
        void TaskKill(Session s, int npcType)
        {
            Character c = s.Selected;
            bool counted = false;
            foreach (int task in c.Tasks)
            {
                var t = settings.Tasks.Find(x => x.Id == task);
                if (t == null || t.EnemyType != npcType || c.TaskKills[task] >= t.Kills) continue;
                c.TaskKills[task]++;
                counted = true;
            }
            if (counted) Send(s, FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC, new sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC { iNPCID = npcType });
        }

        /// <summary>
        /// A task in play with its kills done ends; its reward follows: the taros and fusion matter added (at the quest's rates), the
        /// items in the bag's first free slots. A mission's last task clears the mission (the next enter's quest flags).
        /// </summary>
        void TaskEnd(Session s, sP_CL2FE_REQ_PC_TASK_END req)
        {
            Character c = s.Selected;
            var t = settings.Tasks.Find(x => x.Id == req.iTaskNum);
            if (!c.Tasks.Contains(req.iTaskNum) || t != null && c.TaskKills[req.iTaskNum] < t.Kills)
            {
                Send(s, FE2CL_REP_PC_TASK_END_FAIL, new sP_FE2CL_REP_PC_TASK_END_FAIL { iTaskNum = req.iTaskNum });
                return;
            }
            c.Tasks.Remove(req.iTaskNum);
            c.TaskKills.Remove(req.iTaskNum);
            Send(s, FE2CL_REP_PC_TASK_END_SUCC, new sP_FE2CL_REP_PC_TASK_END_SUCC { iTaskNum = req.iTaskNum });
            if (t == null) return;
            if (t.Mission > 0 && !c.ClearedMissions.Contains(t.Mission)) c.ClearedMissions.Add(t.Mission);
            c.Taros += Rated(t.Taros, TarosRate, QuestReward);
            c.FusionMatter += Rated(t.FusionMatter, FusionMatterRate, QuestReward);
            var given = new System.Collections.Generic.List<sItemReward>();
            foreach (var item in t.Items)
            {
                int slot = System.Array.FindIndex(c.Inven, i => i.iID == 0);
                if (slot < 0) break;
                c.Inven[slot] = new sItemBase { iType = item.Type, iID = item.Id, iOpt = item.Opt };
                given.Add(new sItemReward { sItem = c.Inven[slot], eIL = 1, iSlotNum = slot, iNotify = 1 });
            }
            SendReward(s, given, req.iTaskNum);
        }

        /// <summary>The character's totals (taros, fusion matter, weapon battery) and the items given, for a task (0: none).</summary>
        void SendReward(Session s, System.Collections.Generic.List<sItemReward> given, int task)
        {
            Character c = s.Selected;
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_REWARD_ITEM)), size = Marshal.SizeOf(typeof(sItemReward));
            var reply = new csSocketData();
            reply.InitPacket(head + size * given.Count, FE2CL_REP_REWARD_ITEM);
            Put(reply, new sP_FE2CL_REP_REWARD_ITEM { m_iCandy = c.Taros, m_iFusionMatter = c.FusionMatter, m_iBatteryW = c.BatteryW, iItemCnt = (sbyte)given.Count, iFatigue_Level = 1, iTaskID = task }, 0);
            for (int i = 0; i < given.Count; i++) Put(reply, given[i], head + size * i);
            Send(s, reply);
        }

        /// <summary>A monster felled by the character's attack gives the reward of its type's row (the settings' KillRewards), at the combat rates.</summary>
        void KillReward(Session s, int npcType)
        {
            var r = settings.KillRewards.Find(x => x.NpcType == npcType);
            if (r == null) return;
            s.Selected.Taros += Rated(r.Taros, TarosRate, CombatReward);
            s.Selected.FusionMatter += Rated(r.FusionMatter, FusionMatterRate, CombatReward);
            SendReward(s, new System.Collections.Generic.List<sItemReward>(), 0);
        }

        void TaskStop(Session s, sP_CL2FE_REQ_PC_TASK_STOP req)
        {
            if (!s.Selected.Tasks.Remove(req.iTaskNum))
            {
                Send(s, FE2CL_REP_PC_TASK_STOP_FAIL, new sP_FE2CL_REP_PC_TASK_STOP_FAIL { iErrorCode = 1 });
                return;
            }
            s.Selected.TaskKills.Remove(req.iTaskNum);
            Send(s, FE2CL_REP_PC_TASK_STOP_SUCC, new sP_FE2CL_REP_PC_TASK_STOP_SUCC { iTaskNum = req.iTaskNum });
        }
    }
}
