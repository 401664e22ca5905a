// Chat and player inspect.
namespace GameServer
{
    public partial class GameService
    {
        /// <summary>
        /// A chat line goes to every player in the shard, the sender too (cnMainGame hands the
        /// reply to the chat window). A slash command is for staff: a normal user's is refused with
        /// the failure reply and goes to no one.
        /// </summary>
        void Chat(Session s, sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE req)
        {
            string text = req.szFreeChat ?? "";
            if (text.StartsWith("/") && !settings.StaffAccounts.Contains(s.Account.Id))
            {
                Send(s, (uint)FEPacketType.P_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL, new sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL { iErrorCode = 1, szFreeChat = text });
                return;
            }
            if (text.StartsWith("/") && GmCommand(s, text)) return;
            var line = new sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC { iPC_ID = s.Selected.Id, szFreeChat = text, szPlayerName = s.Selected.Name };
            foreach (Session other in world)
                Send(other, (uint)FEPacketType.P_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC, line);
        }

        const uint CL2FE_REQ_SEND_MENUCHAT_MESSAGE = 0x13000008;    // PriteLioChat.MenuChat sends it as a literal
        const uint FE2CL_REP_PC_AVATAR_EMOTES_CHAT = 0x31000092;    // GameFrame.ReceivePacket's case

        /// <summary>A menu chat line goes to every player in the shard, as cnMainGame hands it to the HUD.</summary>
        void MenuChat(Session s, sP_CL2FE_REQ_SEND_MENUCHAT_MESSAGE req)
        {
            var line = new sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC { iPC_ID = s.Selected.Id, szFreeChat = req.szFreeChat, iEmoteCode = req.iEmoteCode };
            foreach (Session other in world)
                Send(other, (uint)FEPacketType.P_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC, line);
        }

        /// <summary>An emote plays on the sender's avatar for every player in the shard.</summary>
        void Emote(Session s, sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT req)
        {
            var emote = new sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT { iID_From = s.Selected.Id, iEmoteCode = req.iEmoteCode };
            foreach (Session other in world)
                Send(other, FE2CL_REP_PC_AVATAR_EMOTES_CHAT, emote);
        }

        const uint FE2CL_REP_PC_DND_STATE = 0x31000146, FE2CL_REP_PC_INSPECT_STATE = 0x31000149, FE2CL_REP_PC_BUDDY_WARP_STATE = 0x3100014B;   // GameFrame.ReceivePacket's cases

        /// <summary>
        /// The social options (cnOptionMode) are kept for the character; they come back on entering
        /// the world and after each setting, in the state packets GameFrame.ReceivePacket reads.
        /// </summary>
        void SendOptions(Session s)
        {
            Character c = s.Selected;
            Send(s, FE2CL_REP_PC_DND_STATE, new sP_FE2CL_REP_PC_DND_STATE { iDoNotDisturb = c.DoNotDisturb });
            Send(s, FE2CL_REP_PC_INSPECT_STATE, new sP_FE2CL_REP_PC_INSPECT_STATE { iBlockInspect = c.BlockInspect });
            Send(s, FE2CL_REP_PC_BUDDY_WARP_STATE, new sP_FE2CL_REP_PC_BUDDY_WARP_STATE { iBlockBuddyWarp = c.BlockBuddyWarp });
        }

        void SetOption(Session s, uint type, csSocketData p)
        {
            Character c = s.Selected;
            if (type == (uint)PACKETID.ID_CL2FE_REQ_PC_SET_DND) c.DoNotDisturb = Get<sP_CL2FE_REQ_PC_SET_DND>(p, 0).iDoNotDisturb;
            else if (type == (uint)PACKETID.ID_CL2FE_REQ_PC_SET_INSPECT) c.BlockInspect = Get<sP_CL2FE_REQ_PC_SET_INSPECT>(p, 0).iBlockInspect;
            else c.BlockBuddyWarp = Get<sP_CL2FE_REQ_PC_SET_BUDDY_WARP>(p, 0).iBlockBuddyWarp;
            SendOptions(s);
        }

        Character FindCharacter(int id)
        {
            foreach (Account a in accounts.Values)
                foreach (Character c in a.Characters)
                    if (c.Id == id) return c;
            return null;
        }

        /// <summary>
        /// Any character the server holds can be inspected, in the world or not, its monster cards with it. For an unknown one
        /// the answer is the error reply whose code cnMainGame shows as "Target PC is null".
        /// </summary>
        void Inspect(Session s, sP_CL2FE_REQ_PC_PLAYER_INSPECT req)
        {
            Character c = FindCharacter(req.reqCharacterID);
            if (c == null)
            {
                Send(s, (uint)FEPacketType.P_FE2CL_ERROR, new sP_FE2CL_ERROR { iErrorCode = 10 });
                return;
            }
            Send(s, (uint)FEPacketType.P_FE2CL_REP_PC_PLAYER_INSPECT, new sP_FE2CL_REP_PC_PLAYER_INSPECT
            {
                PCStyle = c.Style,
                iLevel = c.Level,
                iHP = c.HP,
                iFusionMatter = c.FusionMatter,
                aEquip = c.Worn,
                aNanoSlots = c.NanoSlots,
                aNanoBank = c.Nanos,
                aNanoPowerItems = new sItemBase[3],
                aiDyeColors = new int[12],
                iBatteryW = c.BatteryW,
            });
            SendMonsterCards(s, c, FE2CL_REP_MONSTERCARD_INSPECT_INFO);
        }
    }
}
