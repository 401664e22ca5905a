// The recustomize ticket (a general item of item type 17) used from the bag: the creation screen in the world sends
// the edited look, which the server keeps for the character and sends back; one ticket is used up.
namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_PC_RECUSTOMIZE_SUCC = 0x31000159;       // GameFrame.ReceivePacket's case 822083929
        const uint FE2CL_REP_PC_RECUSTOMIZE_FAIL = 0x3100015A;       // GameFrame.ReceivePacket's case 822083930
        /// <summary>
        /// The bag's slot must hold a ticket (else error 1, "You no longer have a Style Changer."). The look's fields
        /// replace the character's; gender, name and outfit stay. The ticket's stack drops by one, as the bag shows.
        /// </summary>
        void Recustomize(Session s, sP_CL2FE_REQ_PC_RECUSTOMIZE req)
        {
            Character c = s.Selected;
            if (req.iSlotNum < 0 || req.iSlotNum >= InvenSlots || c.Inven[req.iSlotNum].iType != 7 || !settings.RecustomizeTickets.Contains(c.Inven[req.iSlotNum].iID))
            {
                Send(s, FE2CL_REP_PC_RECUSTOMIZE_FAIL, new sP_FE2CL_REP_PC_RECUSTOMIZE_FAIL { iErrorCode = 1 });
                return;
            }
            c.Style.iFaceStyle = (sbyte)req.iFaceStyle;
            c.Style.iHairStyle = (sbyte)req.iHairStyle;
            c.Style.iHairColor = req.iHairColor;
            c.Style.iEyeColor = req.iEyeColor;
            c.Style.iSkinColor = (sbyte)req.iSkinColor;
            c.Style.iHeight = (sbyte)req.iHeight;
            c.Style.iBody = (sbyte)req.iBody;
            sItemBase ticket = c.Inven[req.iSlotNum];
            ticket.iOpt--;
            Send(s, FE2CL_REP_PC_RECUSTOMIZE_SUCC, new sP_FE2CL_REP_PC_RECUSTOMIZE_SUCC
            {
                iFaceStyle = c.Style.iFaceStyle,
                iHairStyle = c.Style.iHairStyle,
                iHairColor = c.Style.iHairColor,
                iEyeColor = c.Style.iEyeColor,
                iSkinColor = c.Style.iSkinColor,
                iHeight = c.Style.iHeight,
                iBody = c.Style.iBody,
            });
            if (ticket.iOpt > 0) Give(s, req.iSlotNum, ticket);
            else ItemDelete(s, new sP_CL2FE_REQ_PC_ITEM_DELETE { eIL = 1, iSlotNum = req.iSlotNum });
        }
    }
}
