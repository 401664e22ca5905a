// The duel between two players: the invite passed on, its answer, the hits between the two and the end.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PVP_INVITE_ANSWER = 0x130000B2;   // GameFrame.ReceivePacket sends it as a literal
        const uint FE2CL_REP_PVP_INVITE = 0x31000140, FE2CL_PVP_START = 0x31000141, FE2CL_PVP_END = 0x31000142;   // GameFrame.ReceivePacket's cases
        const uint FE2CL_PC_ATTACK_CHARs_SUCC = 0x31000102, FE2CL_PC_ATTACK_CHARs = 0x31000103;                 // GameFrame.ReceivePacket's cases

        /// <summary>Who invited whom (the invitee's id to the inviter's), and the duels under way, each side to the other.</summary>
        readonly Dictionary<int, int> pvpInvites = new Dictionary<int, int>();
        readonly Dictionary<Session, Session> duels = new Dictionary<Session, Session>();

        /// <summary>The invite goes to the player it names, if in the shard and in no duel.</summary>
        void PvpInvite(Session s, sP_CL2FE_REQ_PVP_INVITE req)
        {
            Session to = InWorld(req.iID_To);
            if (to == null || to == s || duels.ContainsKey(to) || duels.ContainsKey(s)) return;
            pvpInvites[to.Selected.Id] = s.Selected.Id;
            Send(to, FE2CL_REP_PVP_INVITE, new sP_FE2CL_REP_PVP_INVITE { iID_From = s.Selected.Id });
        }

        /// <summary>An accepted invite starts the duel for both, each at full HP; a declined one starts nothing.</summary>
        void PvpAnswer(Session s, sP_CL2FE_REQ_PVP_INVITE_ANSWER req)
        {
            int from;
            if (!pvpInvites.TryGetValue(s.Selected.Id, out from) || from != req.iID_From) return;
            pvpInvites.Remove(s.Selected.Id);
            Session inviter = InWorld(from);
            if (req.bAccept == 0 || inviter == null || duels.ContainsKey(inviter)) return;
            duels[s] = inviter;
            duels[inviter] = s;
            s.Selected.HP = inviter.Selected.HP = StartHP;
            Send(s, FE2CL_PVP_START, new sP_FE2CL_PVP_START { iOpponentID = inviter.Selected.Id });
            Send(inviter, FE2CL_PVP_START, new sP_FE2CL_PVP_START { iOpponentID = s.Selected.Id });
        }

        /// <summary>
        /// The request's targets follow its header as (id, type) pairs of 4-byte ints (cnAvatarAttack); only the
        /// duel's opponent is hit (an invulnerable one takes no damage). The attacker gets the results, the others the attack;
        /// the opponent's HP at 0 ends the duel with the attacker the winner, the loser defeated until it revives.
        /// </summary>
        void AttackChars(Session s, csSocketData p)
        {
            int head = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs));
            var req = Get<sP_CL2FE_REQ_PC_ATTACK_CHARs>(p, 0);
            Session opponent;
            var results = new List<sAttackResult>();
            if (duels.TryGetValue(s, out opponent))
                for (int i = 0; i < req.iTargetCnt; i++)
                {
                    if (Get<int>(p, head + 8 * i) != opponent.Selected.Id || Get<int>(p, head + 8 * i + 4) != (int)AtavismDefines.eCharType.CHAR_PC) continue;
                    Character c = opponent.Selected;
                    int damage = (c.SpecialState & Invulnerable) != 0 ? 0 : Math.Min(HitDamage, c.HP);
                    c.HP -= damage;
                    results.Add(new sAttackResult { eCT = (int)AtavismDefines.eCharType.CHAR_PC, iID = c.Id, iDamage = damage, iHP = c.HP });
                }
            int size = Marshal.SizeOf(typeof(sAttackResult));
            int replyHead = Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_CHARs_SUCC));
            var reply = new csSocketData();
            reply.InitPacket(replyHead + size * results.Count, FE2CL_PC_ATTACK_CHARs_SUCC);
            Put(reply, new sP_FE2CL_PC_ATTACK_CHARs_SUCC { iBatteryW = s.Selected.BatteryW, iTargetCnt = results.Count }, 0);
            for (int i = 0; i < results.Count; i++) Put(reply, results[i], replyHead + size * i);
            Send(s, reply);
            if (results.Count == 0) return;
            var seen = new csSocketData();
            seen.InitPacket(replyHead + size * results.Count, FE2CL_PC_ATTACK_CHARs);
            Put(seen, new sP_FE2CL_PC_ATTACK_CHARs { iPC_ID = s.Selected.Id, iTargetCnt = results.Count }, 0);
            for (int i = 0; i < results.Count; i++) Put(seen, results[i], replyHead + size * i);
            foreach (Session other in world)
                if (other != s) Send(other, seen);
            if (opponent.Selected.HP > 0) return;
            duels.Remove(s);
            duels.Remove(opponent);
            var end = new sP_FE2CL_PVP_END { iWinnerID = s.Selected.Id };
            Send(s, FE2CL_PVP_END, end);
            Send(opponent, FE2CL_PVP_END, end);
        }
    }
}
