// The shard: who is in the world, the NPCs, moves and attacks, and which handler takes each
// in-game request. Packet ids are the client's own enum members where it has them, else the
// literals its senders and GameFrame.ReceivePacket use.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_PC_NEW = 0x31000003;           // GameFrame.ReceivePacket: UserContainer.AddPlayer
        const uint FE2CL_PC_MOVE = 0x31000008;          // GameFrame.ReceivePacket: UserMoveController.Move
        const uint FE2CL_PC_STOP = 0x31000009;          // GameFrame.ReceivePacket: UserMoveController.Stop
        const uint FE2CL_PC_JUMP = 0x3100000A;          // GameFrame.ReceivePacket: UserMoveController.Jump
        const uint FE2CL_NPC_ENTER = 0x3100000B;        // GameFrame.ReceivePacket: NpcContainer.AddNpc
        const uint FE2CL_AROUND_DEL_PC = 0x31000010;    // GameFrame.ReceivePacket: UserContainer.DelayDeletePlayer
        const uint FE2CL_REP_PC_EXIT_SUCC = 0x31000005; // GameFrame.ReceivePacket: exit code 1 ends the game
        const uint FE2CL_TRANSPORTATION_ENTER = 0x3100009B; // GameFrame.ReceivePacket: cnBusContainer.AddBus (type 3)
        const uint FE2CL_SHINY_ENTER = 0x310000AD;      // GameFrame.ReceivePacket: cnShinyContainer.AddShiny
        /// <summary>
        /// Damage of one hit: the base the client's own virtual server deals (cnVirtualServer); the
        /// stand-in has no style tables to scale it by.
        /// </summary>
        public const int HitDamage = 200;
        /// <summary>
        /// The client treats a user level of 50 or less as staff (PriteLioChat.IsLocalGM) and gives
        /// the GM commands to 0..30; the code names no normal level, so a normal user gets 99.
        /// </summary>
        public const int StaffUserLevel = 30, NormalUserLevel = 99;

        readonly List<Session> world = new List<Session>();
        readonly Dictionary<int, Npc> npcs = new Dictionary<int, Npc>();

        /// <summary>The HP the server holds for an NPC, -1 for none.</summary>
        public int NpcHP(int id)
        {
            lock (gate) return npcs.ContainsKey(id) ? npcs[id].Data.iHP : -1;
        }

        /// <summary>
        /// An account of the settings with its named character, as the login road would have left
        /// them: the look of a new character, the tutorial done.
        /// </summary>
        void AddPlayer(ServerSettings.PlayerSetting p)
        {
            var c = new Character { Uid = nextUid++, Id = nextId++, Slot = 1, Taros = settings.StartTaros };
            c.Style.iPC_UID = c.Uid;
            c.Style.iNameCheck = 1;
            c.Style.iGender = 1;
            // A character has a face and hair (creation's first styles), as every look made at creation has.
            c.Style.iFaceStyle = 1;
            c.Style.iHairStyle = 1;
            c.Style.szFirstName = p.FirstName;
            c.Style.szLastName = p.LastName;
            c.Style2.iAppearanceFlag = 1;
            c.Style2.iTutorialFlag = 1;
            c.Worn = Equip(c);
            for (int i = 0; i < p.Items.Count; i++) c.Inven[i] = new sItemBase { iType = p.Items[i].Type, iID = p.Items[i].Id, iOpt = p.Items[i].Opt };
            foreach (var k in p.CardKills) c.Cards[k.Key] = new sMonsterCardState { iCardID = k.Key, iKills = k.Value };
            var account = new Account { Id = p.Id, Password = p.Password };
            account.Characters.Add(c);
            accounts[p.Id] = account;
        }

        static sPCAppearanceData Appearance(Character c)
        {
            return new sPCAppearanceData
            {
                iID = c.Id,
                PCStyle = c.Style,
                iSpecialState = c.SpecialState,
                iLv = c.Level,
                iHP = c.HP,
                iX = c.X,
                iY = c.Y,
                iZ = c.Z,
                iAngle = c.Angle,
                ItemEquip = c.Worn,
                aiEnchantLevels = new int[3],
            };
        }

        /// <summary>
        /// The answer readies play, also for a new character's tutorial, which the client plays on its own
        /// before any character is selected. The world's NPCs, buses and shinies and the players already in
        /// the shard come to the newcomer, and the newcomer to those players; its buddy list to it, and its
        /// coming to its buddies.
        /// </summary>
        void LoadingComplete(Session s)
        {
            Send(s, (uint)P_FE2CL.REP_PC_LOADING_COMPLETE_SUCC, new sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC { iPC_ID = s.Selected == null ? 0 : s.Selected.Id });
            if (s.Selected == null || s.InWorld) return;
            SendOptions(s);
            SendHud(s);
            if (settings.Attendance.Days.Count > 0) SendAttendance(s);
            SendMonsterCards(s);
            if (s.Selected.Dye.Count > 0) SendDye(s);
            if (s.Selected.Collection.Count > 0) SendCollection(s);
            SendAround(s);
            InSight(s);
            SendOpenStalls(s);
            world.Add(s);
            s.InWorld = true;
            SendBuddyList(s);
            BuddyStateChanged(s.Selected);
            SendLiveCheck();
        }

        /// <summary>The world's NPCs, buses and shinies and the other players of its channel come to the player.</summary>
        void SendAround(Session s)
        {
            foreach (Npc n in npcs.Values)
                Send(s, FE2CL_NPC_ENTER, new sP_FE2CL_NPC_ENTER { NPCAppearanceData = n.Data });
            foreach (ServerSettings.ThingSetting b in settings.Buses)
                Send(s, FE2CL_TRANSPORTATION_ENTER, new sP_FE2CL_TRANSPORTATION_ENTER { AppearanceData = new sTransportationAppearanceData { eTT = 3, iT_ID = b.Id, iT_Type = b.Type, iX = b.X, iY = b.Y, iZ = b.Z } });
            foreach (ServerSettings.ThingSetting t in settings.Shinies) Send(s, FE2CL_SHINY_ENTER, ShinyEnter(t));
            SendPlayers(s);
        }

        /// <summary>The other players of the player's channel come to it.</summary>
        void SendPlayers(Session s)
        {
            foreach (Session other in world)
                if (other != s && SameChannel(s, other)) Send(s, FE2CL_PC_NEW, new sP_FE2CL_PC_NEW { PCAppearanceData = Appearance(other.Selected) });
        }

        static sP_FE2CL_SHINY_ENTER ShinyEnter(ServerSettings.ThingSetting t)
        {
            return new sP_FE2CL_SHINY_ENTER { ShinyAppearanceData = new sShinyAppearanceData { iShiny_ID = t.Id, iShinyType = t.Type, iX = t.X, iY = t.Y, iZ = t.Z } };
        }

        void Leave(Session s)
        {
            if (!world.Remove(s)) return;
            s.InWorld = false;
            s.Selected.SpecialState = (sbyte)(s.Selected.SpecialState & ~(sbyte)eCSTATE.OVER_SPECIAL1);
            DropStallSetup(s.Selected);
            OutOfSight(s);
            BuddyStateChanged(s.Selected);
            SendLiveCheck();
        }

        /// <summary>The player with the id (a character's or a stall's avatar) leaves the others' view.</summary>
        static csSocketData AroundDel(int id)
        {
            var packet = new csSocketData();
            packet.InitPacket(Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_PC)) + 4, FE2CL_AROUND_DEL_PC);
            Put(packet, new sP_FE2CL_AROUND_DEL_PC { iPCCnt = 1 }, 0);
            Put(packet, id, Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_PC)));
            return packet;
        }

        void HandleWorld(Session s, uint type, csSocketData p)
        {
            switch (type)
            {
                case (uint)E_eTYPE.CL2FE_REQ_PC_MOVE: Move(s, Get<sP_CL2FE_REQ_PC_MOVE>(p, 0)); return;
                case (uint)E_eTYPE.CL2FE_REQ_PC_STOP: Stop(s, Get<sP_CL2FE_REQ_PC_STOP>(p, 0)); return;
                case (uint)E_eTYPE.CL2FE_REQ_PC_JUMP: Jump(s, Get<sP_CL2FE_REQ_PC_JUMP>(p, 0)); return;
                case (uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_NPCs: AttackNpcs(s, p); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_SEND_FREECHAT_MESSAGE: Chat(s, Get<sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_PLAYER_INSPECT: Inspect(s, Get<sP_CL2FE_REQ_PC_PLAYER_INSPECT>(p, 0)); return;
                case (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_START: VendorStart(s, Get<sP_CL2FE_REQ_PC_VENDOR_START>(p, 0)); return;
                case (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE: VendorTable(s, Get<sP_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE>(p, 0)); return;
                case (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_BUY: VendorBuy(s, Get<sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY>(p, 0)); return;
                case (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_SELL: VendorSell(s, Get<sP_CL2FE_REQ_PC_VENDOR_ITEM_SELL>(p, 0)); return;
                case (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY: VendorBuyBack(s, Get<sP_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY>(p, 0)); return;
                case (uint)PacketType.PKTID_C2S.CL2FE_REQ_PC_TRADE_OFFER: TradeOffer(s, Get<sP_CL2FE_REQ_PC_TRADE_OFFER>(p, 0)); return;
                case CL2FE_REQ_PC_TRADE_OFFER_REFUSAL: TradeRefusal(s, Get<sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL>(p, 0)); return;
                case CL2FE_REQ_PC_BANK_OPEN: BankOpen(s, Get<sP_CL2FE_REQ_PC_BANK_OPEN>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_ITEM_MOVE: ItemMove(s, Get<sP_CL2FE_REQ_ITEM_MOVE>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST: MailPageList(s, Get<sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_READ_EMAIL: MailRead(s, Get<sP_CL2FE_REQ_PC_READ_EMAIL>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_SEND_EMAIL: MailSend(s, Get<sP_CL2FE_REQ_PC_SEND_EMAIL>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_CANDY: MailTakeTaros(s, Get<sP_CL2FE_REQ_PC_RECV_EMAIL_CANDY>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_ITEM: MailTakeItem(s, Get<sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL: MailTakeAll(s, Get<sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL>(p, 0)); return;
                case CL2FE_REQ_ATTENDANCE_EVENT: if (settings.Attendance.Days.Count > 0) AttendanceClaim(s, Get<sP_CL2FE_REQ_ATTENDANCE_EVENT>(p, 0)); return;
                case (uint)EventTypes.REQ_RANKING_PAGE_EVENT: RankingPageRequest(s, Get<sP_CL2FE_REQ_RANKING_PAGE>(p, 0)); return;
                case (uint)EventTypes.REQ_RANKING_PLAYER_EVENT: RankingPlayerRequest(s, Get<sP_CL2FE_REQ_RANKING_PLAYER>(p, 0)); return;
                case CL2FE_REQ_SEND_MENUCHAT_MESSAGE: MenuChat(s, Get<sP_CL2FE_REQ_SEND_MENUCHAT_MESSAGE>(p, 0)); return;
                case (uint)eFECL.REQ_PC_AVATAR_EMOTES_CHAT: Emote(s, Get<sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_ITEM_DELETE: ItemDelete(s, Get<sP_CL2FE_REQ_PC_ITEM_DELETE>(p, 0)); return;
                case CL2FE_REQ_PC_GIVE_ITEM: GiveItem(s, Get<sP_CL2FE_REQ_PC_GIVE_ITEM>(p, 0)); return;
                case CL2FE_REQ_ITEM_DYE: Dye(s, Get<sP_CL2FE_REQ_ITEM_DYE>(p, 0)); return;
                case CL2FE_REQ_PC_DISMANTLE_ITEMS: Dismantle(s, Get<sP_CL2FE_REQ_PC_DISMANTLE_ITEMS>(p, 0)); return;
                case CL2FE_REQ_MONSTERCARD_UNLOCK: MonsterCardUnlock(s, Get<sP_CL2FE_REQ_MONSTERCARD_UNLOCK>(p, 0)); return;
                case (uint)PACKETID.ID_CL2FE_REQ_PC_SET_DND:
                case (uint)PACKETID.ID_CL2FE_REQ_PC_SET_INSPECT:
                case (uint)PACKETID.ID_CL2FE_REQ_PC_SET_BUDDY_WARP: SetOption(s, type, p); return;
                case CL2FE_REQ_PC_GIVE_NANO: GiveNano(s, Get<sP_CL2FE_REQ_PC_GIVE_NANO>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_NANO_EQUIP: NanoEquip(s, Get<sP_CL2FE_REQ_NANO_EQUIP>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_NANO_UNEQUIP: NanoUnequip(s, Get<sP_CL2FE_REQ_NANO_UNEQUIP>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_NANO_ACTIVE: NanoActive(s, Get<sP_CL2FE_REQ_NANO_ACTIVE>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_CHARGE_NANO_STAMINA: NanoCharge(s); return;
                case (uint)FEPacketType.P_CL2FE_REQ_PC_EXIT:
                    Send(s, FE2CL_REP_PC_EXIT_SUCC, new sP_FE2CL_REP_PC_EXIT_SUCC { iExitCode = 1 });
                    Leave(s);
                    return;
                case CL2FE_REQ_PC_TASK_START: TaskStart(s, Get<sP_CL2FE_REQ_PC_TASK_START>(p, 0)); return;
                case CL2FE_REQ_PC_TASK_END: TaskEnd(s, Get<sP_CL2FE_REQ_PC_TASK_END>(p, 0)); return;
                case CL2FE_REQ_PC_KILL_QUEST_NPCs: KillQuestNpc(s, p); return;
                case CL2FE_REQ_PC_TASK_STOP: TaskStop(s, Get<sP_CL2FE_REQ_PC_TASK_STOP>(p, 0)); return;
                case (uint)FECL_TYPE.P_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION: Transport(s, Get<sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_PC_WARP_USE_NPC: NpcWarp(s, Get<sP_CL2FE_REQ_PC_WARP_USE_NPC>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_DELETE_EMAIL: MailDelete(s, Get<sP_CL2FE_REQ_PC_DELETE_EMAIL>(p, 0)); return;
                // The character's values, revival, the inventory pose, nanos' tune and powers, the launcher
                case CL2FE_GM_REQ_PC_SET_VALUE: SetValue(s, Get<sP_CL2FE_GM_REQ_PC_SET_VALUE>(p, 0)); return;
                case (uint)sPacketType.CL2FE_REQ_PC_REGEN: Regen(s, Get<sP_CL2FE_REQ_PC_REGEN>(p, 0)); return;
                case (uint)sPacketType.CL2FE_REQ_PC_SPECIAL_STATE_SWITCH: PoseSwitch(s, Get<sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_NANO_TUNE: NanoTune(s, Get<sP_CL2FE_REQ_NANO_TUNE>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_NANO_SKILL_USE: NanoSkillUse(s, p); return;
                case (uint)E_eTYPE.CL2FE_REQ_PC_LAUNCHER: Launch(s, Get<sP_CL2FE_REQ_PC_LAUNCHER>(p, 0)); return;
                // HUD: quick slots
                case CL2FE_REQ_PC_REGIST_QUICK_SLOT: RegistQuickSlot(s, Get<sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT>(p, 0)); return;
                // Items used from My Stuff: chests, the recustomize ticket
                case CL2FE_REQ_ITEM_CHEST_OPEN: ChestOpen(s, Get<sP_CL2FE_REQ_ITEM_CHEST_OPEN>(p, 0)); return;
                case CL2FE_REQ_ITEM_CHEST_CONTENT: ChestContent(s, Get<sP_CL2FE_REQ_ITEM_CHEST_CONTENT>(p, 0)); return;
                // the item collection
                case CL2FE_REQ_ITEM_COLLECTION_REGISTER: CollectionRegister(s, Get<sP_CL2FE_REQ_ITEM_COLLECTION_REGISTER>(p, 0)); return;
                case CL2FE_REQ_ITEM_COLLECTION_UNREGISTER: CollectionUnregister(s, Get<sP_CL2FE_REQ_ITEM_COLLECTION_UNREGISTER>(p, 0)); return;
                case (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECUSTOMIZE: Recustomize(s, Get<sP_CL2FE_REQ_PC_RECUSTOMIZE>(p, 0)); return;
                // the world: shiny pickup, using a bag item
                case (uint)PACKETDEF.PacketType.CL2FE_REQ_SHINY_PICKUP: ShinyPickup(s, Get<sP_CL2FE_REQ_SHINY_PICKUP>(p, 0)); return;
                case CL2FE_REQ_ITEM_USE: ItemUse(s, Get<sP_CL2FE_REQ_ITEM_USE>(p, 0)); return;
                case (uint)CPacketType.P_CL2FE_REQ_PC_FIRST_USE_FLAG_SET: FirstUseFlagSet(s, Get<sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET>(p, 0)); return;
                // Staff commands
                case CL2FE_REQ_PC_GOTO: Warp(s, Get<sP_CL2FE_REQ_PC_GOTO>(p, 0)); return;
                case CL2FE_REQ_NPC_SUMMON: Summon(s, Get<sP_CL2FE_REQ_NPC_SUMMON>(p, 0)); return;
                case CL2FE_GM_REQ_PC_ANNOUNCE: Announce(s, Get<sP_CL2FE_GM_REQ_PC_ANNOUNCE>(p, 0)); return;
                case CL2FE_GM_REQ_PC_MOTD_REGISTER: Motd(s, Get<sP_CL2FE_GM_REQ_PC_MOTD_REGISTER>(p, 0)); return;
                case CL2FE_GM_REQ_KICK_PLAYER: Kick(s, Get<sP_CL2FE_GM_REQ_KICK_PLAYER>(p, 0)); return;
                case CL2FE_REQ_PC_WARP_TO_PC: WarpToPc(s, Get<sP_CL2FE_REQ_PC_WARP_TO_PC>(p, 0)); return;
                case CL2FE_GM_REQ_TARGET_PC_TELEPORT: Teleport(s, Get<sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT>(p, 0)); return;
                case CL2FE_GM_REQ_PC_LOCATION: Locate(s, Get<sP_CL2FE_GM_REQ_PC_LOCATION>(p, 0)); return;
                case CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH: SpecialStateSwitch(s, Get<sP_CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH>(p, 0)); return;
                case CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF: SpecialStateOnOff(s, Get<sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF>(p, 0)); return;
                case CL2FE_REQ_NPC_GROUP_SUMMON: GroupSummon(s, Get<sP_CL2FE_REQ_NPC_GROUP_SUMMON>(p, 0)); return;
                case CL2FE_REQ_NPC_UNSUMMON: Unsummon(s, Get<sP_CL2FE_REQ_NPC_UNSUMMON>(p, 0)); return;
                case CL2FE_REQ_SHINY_SUMMON: ShinySummon(s, Get<sP_CL2FE_REQ_SHINY_SUMMON>(p, 0)); return;
                case CL2FE_REQ_PC_TASK_COMPLETE: TaskComplete(s, Get<sP_CL2FE_REQ_PC_TASK_COMPLETE>(p, 0)); return;
                case CL2FE_REQ_PC_MISSION_COMPLETE: MissionComplete(s, Get<sP_CL2FE_REQ_PC_MISSION_COMPLETE>(p, 0)); return;
                case CL2FE_REQ_PC_GIVE_NANO_SKILL: GiveNanoSkill(s, Get<sP_CL2FE_REQ_PC_GIVE_NANO_SKILL>(p, 0)); return;
                case CL2FE_GM_REQ_REWARD_RATE: RewardRate(s, Get<sP_CL2FE_GM_REQ_REWARD_RATE>(p, 0)); return;
                // Channels
                case CL2FE_REQ_PC_CHANNEL_NUM: ChannelNum(s); return;
                case CL2FE_REQ_CHANNEL_INFO: ChannelInfo(s); return;
                case CL2FE_REQ_PC_WARP_CHANNEL: WarpChannel(s, Get<sP_CL2FE_REQ_PC_WARP_CHANNEL>(p, 0)); return;
                // the NPC ring's services
                case (uint)PacketType.PKTID_C2S.CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION: RegisterWarpLocation(s, Get<sP_CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION>(p, 0)); return;
                case (uint)PACKET_TYPE.CS_PC_CHANGE_MENTOR: ChangeMentor(s, Get<sP_CL2FE_REQ_PC_CHANGE_MENTOR>(p, 0)); return;
                case (uint)CL2FFPacket.P_CL2FE_REQ_EP_RACE_START: RaceStart(s, Get<sP_CL2FE_REQ_EP_RACE_START>(p, 0)); return;
                case (uint)CL2FFPacket.P_CL2FE_REQ_EP_RACE_END: RaceEnd(s, Get<sP_CL2FE_REQ_EP_RACE_END>(p, 0)); return;
                case (uint)CL2FFPacket.P_CL2FE_REQ_EP_RACE_CANCEL: RaceCancel(s, Get<sP_CL2FE_REQ_EP_RACE_CANCEL>(p, 0)); return;
                case (uint)PacketType.REQ_EP_RANK_DETAIL: RaceRankDetail(s, Get<sP_CL2FE_REQ_EP_RANK_GET_DETAIL>(p, 0)); return;
                case CL2FE_REQ_PC_ITEM_COMBINATION: ItemCombination(s, Get<sP_CL2FE_REQ_PC_ITEM_COMBINATION>(p, 0)); return;
                case (uint)Packets.PacketType.CL_PC_ENCHANT_INIT: ItemEnchant(s, Get<sP_CL2FE_REQ_PC_ITEM_ENCHANT>(p, 0)); return;
                // Riding (vehicles)
                case CL2FE_REQ_PC_VEHICLE_ON: VehicleOn(s); return;
                case CL2FE_REQ_PC_VEHICLE_OFF: VehicleOff(s); return;
                case (uint)E_eTYPE.CL2FE_REQ_PC_MOVETRANSPORTATION: MoveOnBus(s, Get<sP_CL2FE_REQ_PC_MOVETRANSPORTATION>(p, 0)); return;
                // Space flight
                case CL2FE_PROVIDENCE_CONTROL: JetControl(s, Get<ProvidenceControl>(p, 0)); return;
                case CL2FE_PROVIDENCE_INPUT: JetInput(s, Get<ProvidenceInput>(p, 0)); return;
                // the PvP duel
                case (uint)PacketType.PKTID_C2S.CL2FE_REQ_PVP_INVITE: PvpInvite(s, Get<sP_CL2FE_REQ_PVP_INVITE>(p, 0)); return;
                case CL2FE_REQ_PVP_INVITE_ANSWER: PvpAnswer(s, Get<sP_CL2FE_REQ_PVP_INVITE_ANSWER>(p, 0)); return;
                case (uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_CHARs: AttackChars(s, p); return;
                // trade
                case CL2FE_REQ_PC_TRADE_OFFER_ACCEPT: TradeAccept(s, Get<sP_CL2FE_REQ_PC_TRADE_OFFER>(p, 0)); return;
                case CL2FE_REQ_PC_TRADE_OFFER_CANCEL: TradeOfferCancel(s, Get<sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL>(p, 0)); return;
                case CL2FE_REQ_PC_TRADE_CASH_REGISTER: TradeCash(s, Get<sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER>(p, 0)); return;
                case CL2FE_REQ_PC_TRADE_ITEM_REGISTER: TradeItem(s, Get<sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER>(p, 0)); return;
                case CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER: TradeUnregister(s, Get<sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER>(p, 0)); return;
                case CL2FE_REQ_PC_TRADE_CONFIRM: TradeConfirm(s, Get<sP_CL2FE_REQ_PC_TRADE_CONFIRM>(p, 0)); return;
                case CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL: TradeConfirmCancel(s, Get<sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL>(p, 0)); return;
                // buddies
                case (uint)PacketType.PKTID_C2S.CL2FE_REQ_REQUEST_MAKE_BUDDY: RequestBuddy(s, Get<sP_CL2FE_REQ_REQUEST_MAKE_BUDDY>(p, 0)); return;
                case (uint)PACKET_ID.ACCEPT_MAKE_BUDDY: AcceptBuddy(s, Get<sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY>(p, 0)); return;
                case (uint)eCL2FE.REQ_PC_FIND_NAME_MAKE_BUDDY: FindNameMakeBuddy(s, Get<sP_CL2FE_REQ_PC_FIND_NAME_MAKE_BUDDY>(p, 0)); return;
                case (uint)PACKET_ID.PC_FIND_NAME_ACCEPT_BUDDY: FindNameAcceptBuddy(s, Get<sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY>(p, 0)); return;
                case (uint)PACKET_ID.GET_BUDDY_STATE: GetBuddyState(s); return;
                case CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE: BuddyChat(s, Get<sP_CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE>(p, 0)); return;
                case (uint)PACKET_ID.P_CL2FE_REQ_SET_BUDDY_BLOCK: SetBuddyBlock(s, Get<sP_CL2FE_REQ_SET_BUDDY_BLOCK>(p, 0)); return;
                case (uint)PacketType.PKTID_C2S.CL2FE_REQ_SET_PC_BLOCK: SetPcBlock(s, Get<sP_CL2FE_REQ_SET_PC_BLOCK>(p, 0)); return;
                case (uint)PACKET_ID.REMOVE_BUDDY: RemoveBuddy(s, Get<sP_CL2FE_REQ_REMOVE_BUDDY>(p, 0)); return;
                case CL2FE_REQ_PC_BUDDY_WARP: BuddyWarp(s, Get<sP_CL2FE_REQ_PC_BUDDY_WARP>(p, 0)); return;
                // groups
                case (uint)PacketType.PKTID_C2S.CL2FE_REQ_PC_GROUP_INVITE: GroupInvite(s, Get<sP_CL2FE_REQ_PC_GROUP_INVITE>(p, 0)); return;
                case CL2FE_REQ_PC_GROUP_INVITE_REFUSE: GroupRefuse(s, Get<sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE>(p, 0)); return;
                case CL2FE_REQ_PC_GROUP_JOIN: GroupJoin(s, Get<sP_CL2FE_REQ_PC_GROUP_JOIN>(p, 0)); return;
                case CL2FE_REQ_PC_GROUP_LEAVE: GroupLeave(s); return;
                case CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE: GroupChat(s, Get<sP_CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE>(p, 0)); return;
                // player stalls
                case CL2FE_STREETSTALL_REQ_READY: StallReady(s, Get<sP_CL2FE_PC_STREETSTALL_REQ_READY>(p, 0)); return;
                case CL2FE_STREETSTALL_REQ_CANCEL: StallCancel(s, Get<sP_CL2FE_PC_STREETSTALL_REQ_CANCEL>(p, 0)); return;
                case CL2FE_STREETSTALL_REQ_REGIST_ITEM: StallRegist(s, Get<sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM>(p, 0)); return;
                case CL2FE_STREETSTALL_REQ_UNREGIST_ITEM: StallUnregist(s, Get<sP_CL2FE_PC_STREETSTALL_REQ_UNREGIST_ITEM>(p, 0)); return;
                case CL2FE_REQ_STREETSTALL_SET_TITLE: StallTitle(s, Get<sP_CL2FE_REQ_STREETSTALL_SET_TITLE>(p, 0)); return;
                case CL2FE_STREETSTALL_REQ_SALE_START: StallSaleStart(s, Get<sP_CL2FE_PC_STREETSTALL_REQ_SALE_START>(p, 0)); return;
                case CL2FE_STREETSTALL_REQ_ITEM_LIST: StallItemList(s, Get<sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST>(p, 0)); return;
                case CL2FE_STREETSTALL_REQ_ITEM_BUY: StallBuy(s, Get<sP_CL2FE_PC_STREETSTALL_REQ_ITEM_BUY>(p, 0)); return;
                case CL2FE_REQ_STREETSTALL_PRICE_HINT: StallPriceHint(s, Get<sP_CL2FE_REQ_STREETSTALL_PRICE_HINT>(p, 0)); return;
            }
        }

        /// <summary>
        /// The server keeps the position and hands the move on to the other players as the move
        /// packet UserMoveController replays.
        /// </summary>
        void Move(Session s, sP_CL2FE_REQ_PC_MOVE req)
        {
            Character c = s.Selected.At(req.iX, req.iY, req.iZ, req.iAngle);
            var move = new sP_FE2CL_PC_MOVE
            {
                iID = c.Id,
                iX = req.iX,
                iY = req.iY,
                iZ = req.iZ,
                cKeyValue = req.cKeyValue,
                iAngle = req.iAngle,
                iSpeed = req.iSpeed,
                fVX = req.fVX,
                fVY = req.fVY,
                fVZ = req.fVZ,
                iSvrTime = ServerTime(),
            };
            ToOthers(s, FE2CL_PC_MOVE, move);
        }

        /// <summary>To the other players of the player's channel, who see it.</summary>
        void ToOthers(Session s, uint type, object body)
        {
            foreach (Session other in world)
                if (other != s && SameChannel(s, other)) Send(other, type, body);
        }

        void Stop(Session s, sP_CL2FE_REQ_PC_STOP req)
        {
            Character c = s.Selected;
            c.X = req.iX;
            c.Y = req.iY;
            c.Z = req.iZ;
            ToOthers(s, FE2CL_PC_STOP, new sP_FE2CL_PC_STOP { iCliTime = req.iCliTime, iX = c.X, iY = c.Y, iZ = c.Z, iID = c.Id, iSvrTime = ServerTime() });
        }

        void Jump(Session s, sP_CL2FE_REQ_PC_JUMP req)
        {
            Character c = s.Selected.At(req.iX, req.iY, req.iZ, req.iAngle);
            ToOthers(s, FE2CL_PC_JUMP, new sP_FE2CL_PC_JUMP
            {
                iX = c.X, iY = c.Y, iZ = c.Z, iSpeed = req.iSpeed, iVX = req.iVX, iVY = req.iVY, iVZ = req.iVZ,
                iAngle = c.Angle, cKeyValue = req.cKeyValue, iID = c.Id, iSvrTime = ServerTime(),
            });
        }

        /// <summary>
        /// The request's NPC ids follow its header as 4-byte ints (cnAvatarAttack); the reply has one
        /// sAttackResult per NPC the server holds, with the HP left after the hit.
        /// </summary>
        void AttackNpcs(Session s, csSocketData p)
        {
            int head = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs));
            var req = Get<sP_CL2FE_REQ_PC_ATTACK_NPCs>(p, 0);
            var results = new List<sAttackResult>();
            var felled = new List<int>();
            for (int i = 0; i < req.iNPCCnt; i++)
            {
                Npc n;
                if (!npcs.TryGetValue(Get<int>(p, head + 4 * i), out n) || n.Data.iHP <= 0) continue;
                int damage = Math.Min(HitDamage, n.Data.iHP);
                n.Data.iHP -= damage;
                results.Add(new sAttackResult { iID = n.Data.iNPC_ID, iDamage = damage, iHP = n.Data.iHP });
                if (n.Data.iHP == 0) { CountKill(s, n.Data.iNPCType); felled.Add(n.Data.iNPCType); }
            }
            int replyHead = Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_NPCs_SUCC));
            int size = Marshal.SizeOf(typeof(sAttackResult));
            var reply = new csSocketData();
            reply.InitPacket(replyHead + size * results.Count, (uint)PACKET_ID.P_FE2CL_PC_ATTACK_NPCs_SUCC);
            Put(reply, new sP_FE2CL_PC_ATTACK_NPCs_SUCC { iBatteryW = s.Selected.BatteryW, iNPCCnt = results.Count }, 0);
            for (int i = 0; i < results.Count; i++) Put(reply, results[i], replyHead + size * i);
            Send(s, reply);
            foreach (int type in felled) KillReward(s, type);
        }
    }
}
