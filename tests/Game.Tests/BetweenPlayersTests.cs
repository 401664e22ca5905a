// Jobs between two players in the shard: the real client is one player, a second player is a client of the test's own
// on the stand-in server (SecondClient), speaking with the client's packet structs.
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class BetweenPlayersTests : ClientRun
{
    // The server's player cy with 500 taros and five health packs (general item 1), a store kit (general item 161) and
    // a Plain Tee in the bag; bo is staff, to give itself items.
    public BetweenPlayersTests() : base(new GameServer.ServerSettings
    {
        StartTaros = 500,
        StaffAccounts = { "bo" },
        Players = { new GameServer.ServerSettings.PlayerSetting { Id = "cy", Password = "secret", FirstName = "Cy", LastName = "Moss", Items = { new GameServer.ServerSettings.ItemSetting { Type = 7, Id = 1, Opt = 5 },
            new GameServer.ServerSettings.ItemSetting { Type = 7, Id = 161, Opt = 1 }, new GameServer.ServerSettings.ItemSetting { Type = 1, Id = 1, Opt = 1 } } } },
    }) { }

    // The second player, "bo Lee", entered first and standing a metre ahead of where the client's player enters (server
    // 640000, 128000, facing -y), then the client's "cy" in the world with the second player in its user container.
    int EnterBoth(SecondClient bo)
    {
        int boId = bo.Enter(Server.Port, "bo").iID;
        bo.Send((uint)E_eTYPE.CL2FE_REQ_PC_STOP, new sP_CL2FE_REQ_PC_STOP { iX = 640000, iY = 127900 });
        EnterWorld("cy");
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
            Host.Key("return");
            Assert.True(Until("Accept", 30));
            Host.Click("Accept");
            Engine.RunFrames(5);
            Host.Key("return"); // the menu closes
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
            Host.Key("return");
            Assert.True(Until("Accept", 30));
            Host.Click("Accept");
            Assert.True(Until("MY OFFER", 100), "the trade opens");
            Assert.True(Reached("-> 0x31000044 sP_FE2CL_REP_PC_TRADE_OFFER_SUCC"));   // the server logs a reply after sending it
            // The client offers 120 taros on the keypad (My Stuff open beside it, its quick bar labelled 5 to 0), once the window has slid in.
            Engine.RunFrames(60);
            Host.Click("ADD TAROS");
            Assert.True(Until("Amount to Add", 30));
            foreach (string digit in new[] { "1", "2", "0" }) { Host.Click(digit); Engine.RunFrames(5); }
            Host.Click("ADD TO TRADE");
            Assert.True(Reached("-> 0x31000050 sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC"));
            // bo puts up 120 taros and confirms; the client's SUBMIT makes the exchange.
            bo.Send(0x1300002C, new sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER { iID_From = boId, iID_To = cyId, iID_Request = boId, iCandy = 120 });
            bo.Send(0x13000027, new sP_CL2FE_REQ_PC_TRADE_CONFIRM { iID_From = boId, iID_To = cyId, iID_Request = boId });
            Assert.True(Until("ACCEPT", 100), "bo's confirm shows");
            Host.Click("ACCEPT");
            var cy = (cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus));
            for (int i = 0; i < 200 && cy.iTaros != 500; i++) Engine.Frame();
            Assert.Equal(500, cy.iTaros); // 120 given, 120 taken
        }
    }

    // bo asks the client's player to be buddies, accepted at the prompt, until the client announces the new buddy.
    static void BecomeBuddies(SecondClient bo)
    {
        var me = (Status)UserContainer.GetPlayer().GetComponent(typeof(Status));
        bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_REQUEST_MAKE_BUDDY, new sP_CL2FE_REQ_REQUEST_MAKE_BUDDY { iBuddyID = me.iID, iBuddyPCUID = me.iUniqueID });
        Assert.True(Prompt("bo Lee asks to be your buddy."), "the request shows");
        Host.Key("return");
        Assert.True(Until("Accept", 30));
        Host.Click("Accept");
        Assert.True(Prompt("bo Lee is now your buddy."), "the new buddy is announced");
        Host.Key("return"); // the menu closes and slides away
        Engine.RunFrames(40);
    }

    [Fact]
    public void ABuddyRequestAcceptedAtThePromptPutsTheOtherPlayerOnTheBuddyList()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            BecomeBuddies(bo);
            var buddies = (cnBuddySystemManager)UnityEngine.Object.FindObjectOfType(typeof(cnBuddySystemManager));
            Assert.Equal(1, buddies.m_iBuddyListNum);
            Assert.Equal(boId, buddies.m_sBuddyList[0].iID);
            Assert.Equal(1, bo.Receive(0x31000063).GetStructT<sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC>(0).iBuddyCnt);
        }
    }

    [Fact]
    public void AMailToTheBuddyTakesTarosAndAnItemAfterTheEmptyAddresseeIsRefused()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            BecomeBuddies(bo);
            Host.Key("l");
            Assert.True(Until("SEND MAIL", 60));
            Host.Click("SEND MAIL");
            Assert.True(Until("BUDDY LIST", 60));
            Host.Click("SEND");
            Assert.True(Until("Invalid Player to send email to.", 60), "the empty addressee is refused as no such player");
            Host.Click("OKAY");
            Engine.RunFrames(10);
            Host.Click("BUDDY LIST");
            Assert.True(Until("bo Lee", 30));
            Host.Click("bo Lee");
            // Two of the bag's health packs attached, 100 taros added.
            Host.ModifierClick(null, "wpnicon_01");
            Assert.True(Until("ATTACH", 100), "the item's popup offers to attach it");
            Host.Click("2");
            Engine.RunFrames(3);
            Host.Click("ATTACH");
            Engine.RunFrames(10);
            Host.Click("ADD TAROS");
            Assert.True(Until("Amount to Add", 30));
            foreach (string digit in new[] { "1", "0", "0" }) { Host.Click(digit); Engine.RunFrames(3); }
            Host.Click("ADD");
            Engine.RunFrames(10);
            Host.Click("SEND");
            Assert.True(Reached("-> 0x310001D9 sP_FE2CL_REP_PC_SEND_EMAIL_SUCC", 200), "the mail is sent");
            // bo's mailbox holds it, with the taros and the two health packs.
            bo.Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST, new sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST { iPageNum = 1 });
            long index = bo.Receive(0x310001D7).GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC>(0).aEmailInfo[0].iEmailIndex;
            bo.Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_READ_EMAIL, new sP_CL2FE_REQ_PC_READ_EMAIL { iEmailIndex = index });
            var mail = bo.Receive(0x310001CF).GetStructT<sP_FE2CL_REP_PC_READ_EMAIL_SUCC>(0);
            Assert.Equal((100, 7, 1, 2), (mail.iCash, (int)mail.aItem[0].iType, (int)mail.aItem[0].iID, mail.aItem[0].iOpt));
        }
    }

    [Fact]
    public void AGroupInviteAcceptedAtThePromptJoinsTheGroupAndLeavingItFromTheChatIsAnsweredAndAnnounced()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_PC_GROUP_INVITE, new sP_CL2FE_REQ_PC_GROUP_INVITE { iID_To = ((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID });
            Assert.True(Prompt("bo Lee invites you to a group."), "the invite shows");
            Host.Key("return");
            Assert.True(Until("Accept", 30));
            Host.Click("Accept");
            var group = (cnGroupManager)UnityEngine.Object.FindObjectOfType(typeof(cnGroupManager));
            for (int i = 0; i < 100 && group.m_iGroupSize != 2; i++) Engine.Frame();
            Assert.Equal(2, group.m_iGroupSize);
            Assert.Equal(2, bo.Receive(0x31000089).GetStructT<sP_FE2CL_PC_GROUP_JOIN>(0).iMemberPCCnt);
            Assert.True(Until("LEAVE GROUP", 60), "the open chat offers leaving the group");
            Host.Click("LEAVE GROUP");
            Assert.True(Until("Leave the group?", 30), "the leave is confirmed first");
            Host.Click("LEAVE");
            Assert.True(Prompt("You left the group."), "the leave is answered");
            Assert.Equal(0, group.m_iGroupSize);
            var left = bo.Receive(0x3100008C).GetStructT<sP_FE2CL_PC_GROUP_LEAVE>(0);
            Assert.Equal((((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID, 1), (left.iID_LeaveMember, left.iMemberPCCnt));
        }
    }

    [Fact]
    public void AStallOpenedByTheOtherPlayerIsBrowsedFromItsRingAndItsListingsBought()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            // bo gives itself a store kit (general item 161), three health packs and a Plain Tee, sets up its stall, lists
            // two packs at 120 taros and the Tee at 234 and opens it.
            bo.Send(0x1300001A, new sP_CL2FE_REQ_PC_GIVE_ITEM { eIL = 1, iSlotNum = 0, Item = new sItemBase { iType = 7, iID = 161, iOpt = 1 } });
            bo.Send(0x1300001A, new sP_CL2FE_REQ_PC_GIVE_ITEM { eIL = 1, iSlotNum = 1, Item = new sItemBase { iType = 7, iID = 1, iOpt = 3 } });
            bo.Send(0x1300001A, new sP_CL2FE_REQ_PC_GIVE_ITEM { eIL = 1, iSlotNum = 2, Item = new sItemBase { iType = 1, iID = 1, iOpt = 1 } });
            bo.Send(0x13000091, new sP_CL2FE_PC_STREETSTALL_REQ_READY { iStreetStallItemInvenSlotNum = 0 });
            bo.Send(0x13000093, new sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM { iItemListNum = 0, iItemInvenSlotNum = 1, Item = new sItemBase { iType = 7, iID = 1, iOpt = 2 }, iPrice = 120 });
            bo.Send(0x13000093, new sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM { iItemListNum = 1, iItemInvenSlotNum = 2, Item = new sItemBase { iType = 1, iID = 1, iOpt = 1 }, iPrice = 234 });
            bo.Send(0x13000095, new sP_CL2FE_PC_STREETSTALL_REQ_SALE_START { iStreetStallItemInvenSlotNum = 0 });
            Assert.Equal(0, bo.Receive(0x31000158).GetStructT<sP_FE2CL_STREETSTALL_INFO>(0).iState);
            Host.Key("mouse 0");
            Engine.RunFrames(10);
            Host.Key("mouse 0");
            Assert.True(Until(" BROWSE STORE", 60), "the open stall's owner offers its store on the ring");
            Host.Click(" BROWSE STORE");
            Assert.True(Until("234 TAROS", 100), "the stall's listings show at their prices");
            Assert.Contains("120 TAROS", Host.LastFrameTexts);
            Engine.RunFrames(30); // the window slides in
            // The Tee's popup (a costume's) and the packs' (a general item's) each offer the buy.
            var cy = (cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus));
            foreach (var (price, buy, left) in new[] { ("234 TAROS", "BUY", 266), ("120 TAROS", "BUY ITEM", 146) })
            {
                Host.Click(price);
                Assert.True(Until(buy, 30), "the listing's popup offers the buy");
                Host.Click(buy);
                for (int i = 0; i < 100 && cy.iTaros != left; i++) Engine.Frame();
                Assert.Equal(left, cy.iTaros);
                Assert.False(Host.LastFrameTexts.Contains(price), "the bought listing leaves the stall");
            }
            bo.Receive(0x31000114);
            var sold = bo.Receive(0x31000114).GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_SELLER>(0);
            Assert.Equal((854, 1), (sold.iStreetStallPC_Candy, sold.StreetStallPC_Item.iOpt));
        }
    }

    // The store kit used from My Stuff sets up a stall; two listings put in from the bag (the packs' count, then a
    // price; the Tee's price) go to the stall's first two positions, and the stall opened offers both to the other
    // player.
    [Fact]
    public void AStallSetUpFromMyStuffTakesTwoListingsAndOffersBoth()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            Host.Key("i");
            for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 6; i++) Engine.Frame();
            Engine.RunFrames(60); // the panel has slid in
            Host.RightClick("generalitemicon_04");
            Assert.True(Until("OPEN STORE", 60), "the kit sets up the stall");
            Engine.RunFrames(60); // the stall's window has slid in
            foreach (var (item, keys) in new[] { ("wpnicon_01", new[] { "2", "ADD", "1", "2", "0" }), ("nanoicon_101", new[] { "2", "3", "4" }) })
            {
                Host.RightClick(item);
                Engine.RunFrames(20);
                foreach (string key in keys) { Host.Click(key); Engine.RunFrames(5); }
                Host.Click("Add To Store");
                Engine.RunFrames(30);
            }
            Assert.Equal(2, Count("-> 0x3100010B sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC"));
            Host.Click("OPEN STORE");
            Assert.True(Reached("-> 0x3100010F sP_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC"));
            int cyId = ((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID;
            bo.Send(0x13000096, new sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST { iStreetStallPC_ID = cyId });
            csSocketData list = bo.Receive(0x31000111);
            int head = Marshal.SizeOf(typeof(sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST)), size = Marshal.SizeOf(typeof(sCNStreetStall_ItemInfo_for_Client));
            Assert.Equal(2, list.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST>(0).iItemListCount);
            var packs = list.GetStructT<sCNStreetStall_ItemInfo_for_Client>(head);
            var tee = list.GetStructT<sCNStreetStall_ItemInfo_for_Client>(head + size);
            Assert.Equal((0, 7, 2, 120), (packs.iListNum, (int)packs.Item.iType, packs.Item.iOpt, packs.iPrice));
            Assert.Equal((1, 1, 1, 234), (tee.iListNum, (int)tee.Item.iType, tee.Item.iOpt, tee.iPrice));
        }
    }
}
