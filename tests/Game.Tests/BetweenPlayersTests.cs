// Jobs between two players in the shard: the real client is one player, a second player is a client of the test's own
// on the stand-in server (SecondClient), speaking with the client's packet structs.
using System;
using UnityEngine;
using Xunit;

public class BetweenPlayersTests : ClientRun
{
    public BetweenPlayersTests() : base(new GameServer.ServerSettings { StartTaros = 500 }) { }

    // The second player, "bo Lee", entered first and standing a metre ahead of where the client's player enters (server
    // 640000, 128000, facing -y), then the client's "cy" in the world with the second player in its user container.
    int EnterBoth(SecondClient bo)
    {
        int boId = bo.Enter(Server.Port, "bo").iID;
        bo.Send((uint)E_eTYPE.CL2FE_REQ_PC_STOP, new sP_CL2FE_REQ_PC_STOP { iX = 640000, iY = 127900 });
        EnterWorld("cy", "Cy", "Moss");
        for (int i = 0; i < 300 && UserContainer.SearchPlayer(boId) == null; i++) Engine.Frame();
        Assert.NotNull(UserContainer.SearchPlayer(boId));
        return boId;
    }

    // Runs frames until a message box's text starting with the line shows (the box adds its time left below).
    static bool Prompt(string line)
    {
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            if (Host.LastFrameTexts.Exists(t => t.StartsWith(line))) return true;
        }
        return false;
    }

    [Fact]
    public void ADuelAcceptedAtThePromptCountsDownAndTheClientsHitsWinIt()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_PVP_INVITE, new sP_CL2FE_REQ_PVP_INVITE { iID_To = ((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID });
            Assert.True(Prompt("bo Lee challenges you to a PVP duel! Accept?"), "the prompt shows");
            // The menu key opens the prompt's dialog with its buttons.
            Host.Key("`");
            Assert.True(Until("Accept", 30));
            Host.Click("Accept");
            Engine.RunFrames(5);
            Host.Key("`"); // the menu closes
            Assert.True(Until("FIGHT!", 400), "the countdown ends in the fight");
            bool won = false;
            for (int i = 0; i < 1500 && !won; i++) { Host.Key("mouse 0"); Engine.Frame(); won = Host.LastFrameTexts.Contains("PVP Victory!"); }
            Assert.True(won, "the client's hits end the duel in its victory");
            Assert.True(Logged(Request((uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_CHARs)));
        }
    }

    [Fact]
    public void ATradeAcceptedAtThePromptOpensTheTradeAndTheExchangeBringsTheOtherSidesTaros()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            int cyId = ((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID;
            bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_PC_TRADE_OFFER, new sP_CL2FE_REQ_PC_TRADE_OFFER { iID_From = boId, iID_To = cyId, iID_Request = boId });
            Assert.True(Prompt("bo Lee offers you a trade."), "the offer shows");
            Host.Key("`");
            Assert.True(Until("Accept", 30));
            Host.Click("Accept");
            Assert.True(Until("MY OFFER", 100), "the trade opens");
            Assert.True(Logged("-> 0x31000044 sP_FE2CL_REP_PC_TRADE_OFFER_SUCC"));
            // bo puts up 120 taros and confirms; the client's SUBMIT makes the exchange.
            bo.Send(0x1300002C, new sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER { iID_From = boId, iID_To = cyId, iID_Request = boId, iCandy = 120 });
            bo.Send(0x13000027, new sP_CL2FE_REQ_PC_TRADE_CONFIRM { iID_From = boId, iID_To = cyId, iID_Request = boId });
            Assert.True(Until("ACCEPT", 100), "bo's confirm shows");
            Host.Click("ACCEPT");
            var cy = (cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus));
            for (int i = 0; i < 200 && cy.iTaros != 620; i++) Engine.Frame();
            Assert.Equal(620, cy.iTaros);
        }
    }

    [Fact]
    public void ABuddyRequestAcceptedAtThePromptPutsTheOtherPlayerOnTheBuddyList()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            var me = (Status)UserContainer.GetPlayer().GetComponent(typeof(Status));
            bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_REQUEST_MAKE_BUDDY, new sP_CL2FE_REQ_REQUEST_MAKE_BUDDY { iBuddyID = me.iID, iBuddyPCUID = me.iUniqueID });
            Assert.True(Prompt("bo Lee asks to be your buddy."), "the request shows");
            Host.Key("`");
            Assert.True(Until("Accept", 30));
            Host.Click("Accept");
            Assert.True(Prompt("bo Lee is now your buddy."), "the new buddy is announced");
            var buddies = (cnBuddySystemManager)UnityEngine.Object.FindObjectOfType(typeof(cnBuddySystemManager));
            Assert.Equal(1, buddies.m_iBuddyListNum);
            Assert.Equal(boId, buddies.m_sBuddyList[0].iID);
            Assert.Equal(1, bo.Receive(0x31000063).GetStructT<sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC>(0).iBuddyCnt);
        }
    }
}
