// Trade offers between players in the shard. The client answers an offer with a refusal or a
// cancel; its accept (GameFrame.4's "TradeOffer_OK") is declared nowhere yet, so a trade goes no
// further than the offer.
namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_TRADE_OFFER_REFUSAL = 0x13000025;   // GameFrame.4 sends it as a literal
        const uint FE2CL_REP_PC_TRADE_OFFER = 0x31000042;           // GameFrame.4: the offer prompt
        const uint FE2CL_REP_PC_TRADE_OFFER_REFUSAL = 0x31000045;   // GameFrame.4, cnTrade

        Session InWorld(int id)
        {
            return world.Find(w => w.Selected.Id == id);
        }

        /// <summary>The offer goes to the player it names, if that player is in the shard.</summary>
        void TradeOffer(Session s, sP_CL2FE_REQ_PC_TRADE_OFFER req)
        {
            Session to = InWorld(req.iID_To);
            if (to == null || to == s) return;
            Send(to, FE2CL_REP_PC_TRADE_OFFER, new sP_FE2CL_REP_PC_TRADE_OFFER { iID_Request = s.Selected.Id, iID_From = s.Selected.Id, iID_To = req.iID_To });
        }

        /// <summary>Both sides learn of the refusal; iID_Request names who refused.</summary>
        void TradeRefusal(Session s, sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL req)
        {
            var refusal = new sP_FE2CL_REP_PC_TRADE_OFFER_REFUSAL { iID_Request = s.Selected.Id, iID_From = req.iID_From, iID_To = req.iID_To };
            Session from = InWorld(req.iID_From);
            if (from != null && from != s) Send(from, FE2CL_REP_PC_TRADE_OFFER_REFUSAL, refusal);
            Send(s, FE2CL_REP_PC_TRADE_OFFER_REFUSAL, refusal);
        }
    }
}
