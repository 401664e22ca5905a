// Nanos: the staff command that gives one, tuning, equipping, summoning and dismissing them, their powers and the
// buffs these put on, the boost, kept per character as the enter reply carries them (a bank by nano id, three slots,
// the active slot). The replies are the ones the client's virtual server (cnVirtualServer) builds.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_GIVE_NANO = 0x13000044;         // GameFrame.NanoUP sends it as a literal
        const uint FE2CL_REP_PC_NANO_CREATE_SUCC = 0x31000053;  // GameFrame.ReceivePacket's case
        const uint FE2CL_NANO_SKILL_USE = 0x3100002C;           // GameFrame.ReceivePacket: another player's nano power
        /// <summary>A new nano's stamina, as the tutorial creates one, and a boosted one's.</summary>
        const short NewNanoStamina = 100;
        /// <summary>The nano battery a boost takes, as the client's virtual server charges it.</summary>
        const int BoostBattery = 20;

        /// <summary>Whether the character holds the nano of the id (its index in the bank).</summary>
        static bool Holds(Character c, int id)
        {
            return id >= 1 && id < c.Nanos.Length && c.Nanos[id].iID != 0;
        }

        /// <summary>
        /// For a staff account: the nano goes into the bank at its id, and the character's level
        /// rises to it (GameFrame.NanoUP asks for the nano one above the level).
        /// </summary>
        void GiveNano(Session s, sP_CL2FE_REQ_PC_GIVE_NANO req)
        {
            Character c = s.Selected;
            if (!settings.StaffAccounts.Contains(s.Account.Id) || req.iNanoID < 1 || req.iNanoID >= c.Nanos.Length || c.Nanos[req.iNanoID].iID != 0) return;
            c.Nanos[req.iNanoID] = new sNano { iID = req.iNanoID, iStamina = NewNanoStamina };
            if (c.Level < req.iNanoID) c.Level = req.iNanoID;
            Send(s, FE2CL_REP_PC_NANO_CREATE_SUCC, new sP_FE2CL_REP_PC_NANO_CREATE_SUCC { iQuestItemSlotNum = -1, Nano = c.Nanos[req.iNanoID], iPC_Level = c.Level, iPC_FusionMatter = c.FusionMatter });
        }

        /// <summary>Equipping or emptying the active slot also puts its nano away.</summary>
        int Deactivate(Session s, int slot)
        {
            if (s.Selected.ActiveNano != slot) return 0;
            PutAway(s);
            return 1;
        }

        /// <summary>The nano out goes, and the buff its power gave the character with it.</summary>
        void PutAway(Session s)
        {
            int buff = UserBuff(s.Selected);
            s.Selected.ActiveNano = -1;
            if (buff > 0) SendBuff(s, buff, false);
        }

        /// <summary>
        /// The time buff (the client's eCSTB number) that the power of the nano out puts on its user while it is out,
        /// 0 for none: a buff the settings give a damage or heal power (a debuff's goes on its target).
        /// </summary>
        int UserBuff(Character c)
        {
            if (c.ActiveNano < 0) return 0;
            var power = settings.NanoPowers.Find(n => n.Skill == c.Nanos[c.NanoSlots[c.ActiveNano]].iSkillID);
            return power != null && (power.Type == 1 || power.Type == 2) ? power.Buff : 0;
        }

        /// <summary>The condition flag of a time buff, as the client reads it (buff n as bit n - 1; none for 0).</summary>
        static int ConditionBit(int buff)
        {
            return buff > 0 ? 1 << (buff - 1) : 0;
        }

        /// <summary>The character's buff update (0x310000DF): the time buff on or off, the condition flag its bit.</summary>
        void SendBuff(Session s, int buff, bool on)
        {
            Send(s, (uint)PACKET_ID.P_FE2CL_PC_BUFF_UPDATE, new sP_FE2CL_PC_BUFF_UPDATE { eCSTB = buff, eTBU = on ? 1 : 2, eTBT = 1, iConditionBitFlag = on ? ConditionBit(buff) : 0 });
        }

        void NanoEquip(Session s, sP_CL2FE_REQ_NANO_EQUIP req)
        {
            Character c = s.Selected;
            if (req.iNanoSlotNum < 0 || req.iNanoSlotNum >= c.NanoSlots.Length || !Holds(c, req.iNanoID)) return;
            int deactive = Deactivate(s, req.iNanoSlotNum);
            c.NanoSlots[req.iNanoSlotNum] = req.iNanoID;
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_EQUIP_SUCC, new sP_FE2CL_REP_NANO_EQUIP_SUCC { iNanoID = req.iNanoID, iNanoSlotNum = req.iNanoSlotNum, bNanoDeactive = deactive });
        }

        void NanoUnequip(Session s, sP_CL2FE_REQ_NANO_UNEQUIP req)
        {
            Character c = s.Selected;
            if (req.iNanoSlotNum < 0 || req.iNanoSlotNum >= c.NanoSlots.Length) return;
            int deactive = Deactivate(s, req.iNanoSlotNum);
            c.NanoSlots[req.iNanoSlotNum] = 0;
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_UNEQUIP_SUCC, new sP_FE2CL_REP_NANO_UNEQUIP_SUCC { iNanoSlotNum = req.iNanoSlotNum, bNanoDeactive = deactive });
        }

        /// <summary>
        /// A nano of the bank takes the tune's power (the client's tune and skill tables number them alike, as its
        /// virtual server answers); a nano the character lacks is not tuned and gets no answer.
        /// </summary>
        void NanoTune(Session s, sP_CL2FE_REQ_NANO_TUNE req)
        {
            Character c = s.Selected;
            if (!Holds(c, req.iNanoID) || req.iTuneID < 1) return;
            c.Nanos[req.iNanoID].iSkillID = req.iTuneID;
            var reply = new sP_FE2CL_REP_NANO_TUNE_SUCC { iNanoID = req.iNanoID, iSkillID = req.iTuneID, iPC_FusionMatter = c.FusionMatter, aiItemSlotNum = new int[10], aItem = new sItemBase[10] };
            for (int i = 0; i < 10; i++) reply.aiItemSlotNum[i] = -1;
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_TUNE_SUCC, reply);
        }

        /// <summary>
        /// The summoned nano's power on the request's targets (their ids follow its header as 4-byte ints,
        /// cnAvatarAttack): a damage power lowers each NPC's HP (a kill counts as the attack's do), a heal raises the
        /// user's own HP up to its level's most; one result a target, laid out as the client reads the power's kind
        /// (GameFrame.SkillResultDistributor), a debuff's target marked with the power's buff (its condition flag) while it
        /// stands. The use takes the power's stamina from the nano, which goes away when
        /// it has none left; with no nano out, a power the settings lack or no stamina (as the client checks it) the
        /// use is refused with no answer; the cooldown the client keeps on its own game time. The players around see
        /// it (0x3100002C).
        /// </summary>
        void NanoSkillUse(Session s, csSocketData p)
        {
            Character c = s.Selected;
            var req = Get<sP_CL2FE_REQ_NANO_SKILL_USE>(p, 0);
            if (c.ActiveNano < 0 || c.NanoSlots[c.ActiveNano] == 0) return;
            int id = c.NanoSlots[c.ActiveNano];
            var power = settings.NanoPowers.Find(n => n.Skill == c.Nanos[id].iSkillID);
            if (power == null || c.Nanos[id].iStamina <= 0) return;
            c.Nanos[id].iStamina = (short)System.Math.Max(0, c.Nanos[id].iStamina - power.Stamina);
            var results = new List<object>();
            int head = Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE));
            for (int i = 0; i < req.iTargetCnt; i++)
            {
                int target = Get<int>(p, head + 4 * i);
                Npc n;
                if (power.Type == 2 && target == c.Id)
                {
                    results.Add(Heal(c, power.Value));
                }
                else if (power.Type != 2 && npcs.TryGetValue(target, out n) && n.Data.iHP > 0)
                {
                    int damage = System.Math.Min(power.Value, n.Data.iHP);
                    n.Data.iHP -= damage;
                    if (power.Type == 1) results.Add(new sSkillResult_Damage { eCT = 2, iID = target, iDamage = damage, iHP = n.Data.iHP });
                    else results.Add(new sSkillResult_Damage_N_Debuff { eCT = 2, iID = target, iDamage = damage, iHP = n.Data.iHP, iConditionBitFlag = n.Data.iHP > 0 ? ConditionBit(power.Buff) : 0 });
                    if (n.Data.iHP == 0) CountKill(s, n.Data.iNPCType);
                }
            }
            int gone = c.Nanos[id].iStamina == 0 ? 1 : 0;
            if (gone == 1) PutAway(s);
            var succ = new sP_FE2CL_NANO_SKILL_USE_SUCC
            {
                iPC_ID = c.Id, iBulletID = req.iBulletID, iSkillID = c.Nanos[id].iSkillID, iArg1 = req.iArg1, iArg2 = req.iArg2, iArg3 = req.iArg3,
                bNanoDeactive = gone, iNanoID = (short)id, iNanoStamina = c.Nanos[id].iStamina, eST = power.Type, iTargetCnt = results.Count,
            };
            foreach (uint type in new[] { (uint)PACKET_ID.P_FE2CL_NANO_SKILL_USE_SUCC, FE2CL_NANO_SKILL_USE })
            {
                csSocketData reply = WithResults(type, succ, results);
                if (type == FE2CL_NANO_SKILL_USE) foreach (Session other in world) { if (other != s) Send(other, reply); }
                else Send(s, reply);
            }
        }

        /// <summary>The character healed by the amount, up to its level's most: the result as the client reads a heal.</summary>
        static sSkillResult_Heal_HP Heal(Character c, int amount)
        {
            int healed = System.Math.Min(amount, MaxHP(c.Level) - c.HP);
            c.HP += healed;
            return new sSkillResult_Heal_HP { eCT = 1, iID = c.Id, iHealHP = healed, iHP = c.HP };
        }

        /// <summary>A reply of the type: its head, then the skill results one after another.</summary>
        static csSocketData WithResults(uint type, object head, List<object> results)
        {
            int at = Marshal.SizeOf(head.GetType()), size = at;
            foreach (object r in results) size += Marshal.SizeOf(r.GetType());
            var reply = new csSocketData();
            reply.InitPacket(size, type);
            Put(reply, head, 0);
            foreach (object r in results) { Put(reply, r, at); at += Marshal.SizeOf(r.GetType()); }
            return reply;
        }

        /// <summary>
        /// Summons the nano of a filled slot, one with stamina left, in place of the one out; slot -1 (the active nano's
        /// key pressed again) dismisses the nano out. A summoned nano's power puts its buff on the character.
        /// </summary>
        void NanoActive(Session s, sP_CL2FE_REQ_NANO_ACTIVE req)
        {
            Character c = s.Selected;
            if (req.iNanoSlotNum < -1 || req.iNanoSlotNum >= c.NanoSlots.Length || req.iNanoSlotNum >= 0 && (c.NanoSlots[req.iNanoSlotNum] == 0 || c.Nanos[c.NanoSlots[req.iNanoSlotNum]].iStamina <= 0)) return;
            PutAway(s);
            c.ActiveNano = req.iNanoSlotNum;
            int buff = UserBuff(c);
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_ACTIVE_SUCC, new sP_FE2CL_REP_NANO_ACTIVE_SUCC { iActiveNanoSlotNum = c.ActiveNano, eCSTB___Add = buff });
            if (buff > 0) SendBuff(s, buff, true);
        }

        /// <summary>The boost: the nano out gets its stamina back for some of the character's nano battery; with none out or no battery, no answer.</summary>
        void NanoCharge(Session s)
        {
            Character c = s.Selected;
            if (c.ActiveNano < 0 || c.BatteryN <= 0) return;
            int id = c.NanoSlots[c.ActiveNano];
            c.Nanos[id].iStamina = NewNanoStamina;
            c.BatteryN = System.Math.Max(0, c.BatteryN - BoostBattery);
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_CHARGE_NANO_STAMINA, new sP_FE2CL_REP_CHARGE_NANO_STAMINA { iBatteryN = c.BatteryN, iNanoID = (short)id, iNanoStamina = c.Nanos[id].iStamina });
        }
    }
}
