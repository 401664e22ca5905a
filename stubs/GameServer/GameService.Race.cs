// The ring race: started at a race start NPC, ended at a race end NPC, its results kept for the race rank board.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class GameService
    {
        /// <summary>The shard's one race (its EP id in the client's instance table) and its time limit in seconds.</summary>
        public const int RaceEp = 1, RaceLimitSeconds = 600;
        const uint FE2CL_REP_EP_RACE_START_FAIL = 0x310000A5;   // GameFrame.ReceivePacket's case after the start's success
        const uint FE2CL_INSTANCE_MAP_INFO = 0x3100009A;        // GameFrame.ReceivePacket's case
        /// <summary>A dong's side in server units (512 m).</summary>
        const int DongSize = 51200;

        /// <summary>A finished race: who ran it, its score and when.</summary>
        class RaceRecord
        {
            public Character Runner;
            public int Score, Time, Rings;
            public DateTime When;
        }

        readonly List<RaceRecord> raceRecords = new List<RaceRecord>();

        /// <summary>A race starts at a race NPC of the shard, not while one is running.</summary>
        void RaceStart(Session s, sP_CL2FE_REQ_EP_RACE_START req)
        {
            Character c = s.Selected;
            if (!npcs.ContainsKey(req.iStartEcomID) || c.RaceStarted != null)
            {
                Send(s, FE2CL_REP_EP_RACE_START_FAIL, new sP_FE2CL_REP_EP_RACE_START_FAIL { iErrorCode = 1 });
                return;
            }
            c.RaceStarted = DateTime.UtcNow;
            // The race's course: the dong of its start NPC, with the player's best so far.
            Npc start = npcs[req.iStartEcomID];
            int dongX = start.Data.iX / DongSize * DongSize, dongY = start.Data.iY / DongSize * DongSize;
            RaceRecord best = raceRecords.Where(r => r.Runner == c).OrderByDescending(r => r.Score).FirstOrDefault();
            Send(s, FE2CL_INSTANCE_MAP_INFO, new sP_FE2CL_INSTANCE_MAP_INFO
            {
                iEP_ID = RaceEp,
                iMapCoordX_Min = dongX, iMapCoordX_Max = dongX + DongSize,
                iMapCoordY_Min = dongY, iMapCoordY_Max = dongY + DongSize,
                iEPTopRecord_Score = best != null ? best.Score : 0,
                iEPTopRecord_Rank = best != null ? RaceRank(best) : 0,
                iEPTopRecord_Time = best != null ? best.Time : 0,
            });
            Send(s, (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_START_SUCC, new sP_FE2CL_REP_EP_RACE_START_SUCC { iStartTick = ServerTime(), iLimitTime = RaceLimitSeconds });
        }

        void RaceCancel(Session s, sP_CL2FE_REQ_EP_RACE_CANCEL req)
        {
            s.Selected.RaceStarted = null;
            Send(s, (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_CANCEL_SUCC, new sP_FE2CL_REP_EP_RACE_CANCEL_SUCC());
        }

        /// <summary>
        /// The race ends at a race NPC: its score is a point for each second left of the limit (no rings are laid in
        /// the stand-in's shard), a tenth of it in fusion matter (at the race's rate); its rank is its place among all finished races.
        /// </summary>
        void RaceEnd(Session s, sP_CL2FE_REQ_EP_RACE_END req)
        {
            Character c = s.Selected;
            if (!npcs.ContainsKey(req.iEndEcomID) || c.RaceStarted == null)
            {
                Send(s, (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_END_FAIL, new sP_FE2CL_REP_EP_RACE_END_FAIL { iErrorCode = 1 });
                return;
            }
            int time = (int)(DateTime.UtcNow - c.RaceStarted.Value).TotalSeconds;
            c.RaceStarted = null;
            var record = new RaceRecord { Runner = c, Time = time, Score = Math.Max(0, RaceLimitSeconds - time), When = DateTime.UtcNow };
            raceRecords.Add(record);
            int reward = Rated(record.Score / 10, FusionMatterRate, RaceReward);
            c.FusionMatter += reward;
            RaceRecord best = raceRecords.Where(r => r.Runner == c).OrderByDescending(r => r.Score).First();
            Send(s, (uint)FF2CLPacket.P_FE2CL_REP_EP_RACE_END_SUCC, new sP_FE2CL_REP_EP_RACE_END_SUCC
            {
                iEPRaceMode = 1,
                iEPRaceTime = record.Time,
                iEPRingCnt = record.Rings,
                iEPScore = record.Score,
                iEPRank = RaceRank(record),
                iEPRewardFM = reward,
                iEPTopScore = best.Score,
                iEPTopRank = RaceRank(best),
                iEPTopTime = best.Time,
                iEPTopRingCount = best.Rings,
                iFusionMatter = c.FusionMatter,
                RewardItem = new sItemReward { eIL = 0, iSlotNum = -1 },
                iFatigue_Level = 1,
            });
        }

        int RaceRank(RaceRecord record)
        {
            return raceRecords.Count(r => r.Score > record.Score) + 1;
        }

        /// <summary>
        /// The race's board: for today, this week, this month and all time, the top ten runners by their best score
        /// in that time, and the asking player's own best.
        /// </summary>
        void RaceRankDetail(Session s, sP_CL2FE_REQ_EP_RANK_GET_DETAIL req)
        {
            var reply = new sP_FE2CL_REP_EP_RANK_DETAIL { iEP_ID = req.iEP_ID, myScore = new sEPRankSlot[4], topScore = new sEPRankSlot[40] };
            DateTime now = DateTime.UtcNow;
            DateTime[] since = { now.Date, now.Date.AddDays(-(int)now.DayOfWeek), new DateTime(now.Year, now.Month, 1), DateTime.MinValue };
            for (int period = 0; period < 4; period++)
            {
                List<RaceRecord> bests = req.iEP_ID != RaceEp ? new List<RaceRecord>() : raceRecords.Where(r => r.When >= since[period])
                    .GroupBy(r => r.Runner).Select(g => g.OrderByDescending(r => r.Score).First()).OrderByDescending(r => r.Score).ToList();
                Func<RaceRecord, sEPRankSlot> slot = r => new sEPRankSlot { iPCUID = (int)r.Runner.Uid, iScore = r.Score, iRank = bests.Count(o => o.Score > r.Score) + 1, iReward = r.Score / 10, szPlayerName = r.Runner.Name };
                for (int i = 0; i < 10 && i < bests.Count; i++) reply.topScore[period * 10 + i] = slot(bests[i]);
                RaceRecord mine = bests.Find(r => r.Runner == s.Selected);
                if (mine != null) reply.myScore[period] = slot(mine);
            }
            Send(s, (uint)PacketType.RECV_EP_RANK_DETAIL, reply);
        }
    }
}
