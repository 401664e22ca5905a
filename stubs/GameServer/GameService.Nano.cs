// Nanos: the staff command that gives one, tuning, equipping and summoning them, kept per character
// as the enter reply carries them (a bank by nano id, three slots, the active slot). The replies
// are the ones the client's virtual server (cnVirtualServer) builds.
namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_GIVE_NANO = 0x13000044;         // GameFrame.5 sends it as a literal
        const uint FE2CL_REP_PC_NANO_CREATE_SUCC = 0x31000053;  // GameFrame.4's case
        /// <summary>A new nano's stamina, as the tutorial creates one.</summary>
        const short NewNanoStamina = 100;

        /// <summary>
        /// For a staff account: the nano goes into the bank at its id, and the character's level
        /// rises to it (GameFrame.5 asks for the nano one above the level).
        /// </summary>
        void GiveNano(Session s, sP_CL2FE_REQ_PC_GIVE_NANO req)
        {
            Character c = s.Selected;
            if (!settings.StaffAccounts.Contains(s.Account.Id) || req.iNanoID < 1 || req.iNanoID > c.Nanos.Length || c.Nanos[req.iNanoID - 1].iID != 0) return;
            c.Nanos[req.iNanoID - 1] = new sNano { iID = req.iNanoID, iStamina = NewNanoStamina };
            if (c.Level < req.iNanoID) c.Level = req.iNanoID;
            Send(s, FE2CL_REP_PC_NANO_CREATE_SUCC, new sP_FE2CL_REP_PC_NANO_CREATE_SUCC { iQuestItemSlotNum = -1, Nano = c.Nanos[req.iNanoID - 1], iPC_Level = c.Level, iPC_FusionMatter = c.FusionMatter });
        }

        /// <summary>Equipping or emptying the active slot also puts its nano away.</summary>
        int Deactivate(Character c, int slot)
        {
            if (c.ActiveNano != slot) return 0;
            c.ActiveNano = -1;
            return 1;
        }

        void NanoEquip(Session s, sP_CL2FE_REQ_NANO_EQUIP req)
        {
            Character c = s.Selected;
            if (req.iNanoSlotNum < 0 || req.iNanoSlotNum >= c.NanoSlots.Length || req.iNanoID < 1 || req.iNanoID > c.Nanos.Length || c.Nanos[req.iNanoID - 1].iID == 0) return;
            c.NanoSlots[req.iNanoSlotNum] = req.iNanoID;
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_EQUIP_SUCC, new sP_FE2CL_REP_NANO_EQUIP_SUCC { iNanoID = req.iNanoID, iNanoSlotNum = req.iNanoSlotNum, bNanoDeactive = Deactivate(c, req.iNanoSlotNum) });
        }

        void NanoUnequip(Session s, sP_CL2FE_REQ_NANO_UNEQUIP req)
        {
            Character c = s.Selected;
            if (req.iNanoSlotNum < 0 || req.iNanoSlotNum >= c.NanoSlots.Length) return;
            c.NanoSlots[req.iNanoSlotNum] = 0;
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_UNEQUIP_SUCC, new sP_FE2CL_REP_NANO_UNEQUIP_SUCC { iNanoSlotNum = req.iNanoSlotNum, bNanoDeactive = Deactivate(c, req.iNanoSlotNum) });
        }

        /// <summary>
        /// A nano of the bank takes the tune's power (the client's tune and skill tables number them alike, as its
        /// virtual server answers); a nano the character lacks is not tuned and gets no answer.
        /// </summary>
        void NanoTune(Session s, sP_CL2FE_REQ_NANO_TUNE req)
        {
            Character c = s.Selected;
            if (req.iNanoID < 1 || req.iNanoID > c.Nanos.Length || c.Nanos[req.iNanoID - 1].iID == 0 || req.iTuneID < 1) return;
            c.Nanos[req.iNanoID - 1].iSkillID = req.iTuneID;
            var reply = new sP_FE2CL_REP_NANO_TUNE_SUCC { iNanoID = req.iNanoID, iSkillID = req.iTuneID, iPC_FusionMatter = c.FusionMatter, aiItemSlotNum = new int[10], aItem = new sItemBase[10] };
            for (int i = 0; i < 10; i++) reply.aiItemSlotNum[i] = -1;
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_TUNE_SUCC, reply);
        }

        /// <summary>Summons the nano of a filled slot.</summary>
        void NanoActive(Session s, sP_CL2FE_REQ_NANO_ACTIVE req)
        {
            Character c = s.Selected;
            if (req.iNanoSlotNum < 0 || req.iNanoSlotNum >= c.NanoSlots.Length || c.NanoSlots[req.iNanoSlotNum] == 0) return;
            c.ActiveNano = req.iNanoSlotNum;
            Send(s, (uint)PACKET_ID.P_FE2CL_REP_NANO_ACTIVE_SUCC, new sP_FE2CL_REP_NANO_ACTIVE_SUCC { iActiveNanoSlotNum = c.ActiveNano, eCSTB___Add = (int)eCSTB.eCSTB___ });
        }
    }
}
