// Jobs between two players in the shard: the real client is one player, a second player is a client of the test's own
// on the stand-in server (SecondClient), speaking with the client's packet structs.
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public partial class BetweenPlayersTests : ClientRun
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

    // bo challenges the client's player, accepted at the prompt, until the countdown ends in the fight.
    static void StartDuel(SecondClient bo)
    {
        bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_PVP_INVITE, new sP_CL2FE_REQ_PVP_INVITE { iID_To = ((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID });
        Assert.True(Prompt("bo Lee challenges you to a PVP duel! Accept?"), "the prompt shows");
        // The menu key opens the prompt's dialog with its buttons.
        Host.Key("return");
        Assert.True(Until("Accept", 30));
        Host.Click("Accept");
        Engine.RunFrames(5);
        Host.Key("return"); // the menu closes
        Assert.True(Until("FIGHT!", 400), "the countdown ends in the fight");
    }

    // The client's hits win the duel; once the loser stands again (its revival told to the client) and the fight is over,
    // the client's ring on it offers the duel again, and the challenge reaches it.
    [Fact]
    public void ADuelAcceptedAtThePromptCountsDownTheClientsHitsWinItAndTheRevivedLoserIsChallengedAgain()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            StartDuel(bo);
            bool won = false;
            for (int i = 0; i < 1500 && !won; i++) { Host.Key("mouse 0"); Engine.Frame(); won = Host.LastFrameTexts.Contains("PVP Victory!"); }
            Assert.True(won, "the client's hits end the duel in its victory");
            Assert.True(Logged(Request((uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_CHARs)));
            var loser = (Status)UserContainer.SearchPlayer(boId).GetComponent(typeof(Status));
            Assert.Equal(0, loser.iCurHP);
            bo.Send((uint)sPacketType.CL2FE_REQ_PC_REGEN, new sP_CL2FE_REQ_PC_REGEN());
            for (int i = 0; i < 100 && loser.iCurHP == 0; i++) Engine.Frame();
            Assert.Equal(450, loser.iCurHP);
            for (int i = 0; i < 1000 && GameCondition.IsEventCondition(eCondition.eC_Combat); i++) Engine.Frame();
            Host.Key("mouse 0");
            Engine.RunFrames(10);
            Host.Key("mouse 0");
            Assert.True(Until(" PVP REQUEST", 60), "the ring on the revived loser offers the duel");
            Host.Click(" PVP REQUEST");
            Engine.RunFrames(30);
            Assert.Equal(((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID, bo.Receive(0x31000140).GetStructT<sP_FE2CL_REP_PVP_INVITE>(0).iID_From);
        }
    }

    // bo's attack on one player: the request's header and its one target (id, type), as cnAvatarAttack lays them out.
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct AttackOnOne { public sP_CL2FE_REQ_PC_ATTACK_CHARs Head; public int Id, Type; }

    // bo's hits defeat the client's player; GO on the defeat screen stands it up again with full health.
    [Fact]
    public void TheDuelsLoserStandsUpWithGo()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            StartDuel(bo);
            var me = (Status)UserContainer.GetPlayer().GetComponent(typeof(Status));
            for (int i = 0; i < 3; i++)
                bo.Send((uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_CHARs, new AttackOnOne { Head = { iTargetCnt = 1 }, Id = me.iID, Type = (int)AtavismDefines.eCharType.CHAR_PC });
            Assert.True(Until("PVP Defeat!", 100), "bo's hits end the duel in the client's defeat");
            Assert.True(Until("GO", 60), "the defeat screen offers the revival");
            Host.Click("GO");
            Assert.True(Reached("-> 0x31000017 sP_FE2CL_REP_PC_REGEN_SUCC"), "the revival is answered");
            for (int i = 0; i < 60 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
            Assert.Equal(5, GameFrame.Instance().iCurMode);
            Assert.Equal(450, me.iCurHP);
        }
    }

    // bo offers the client's player a trade, accepted at the prompt, until its window has slid in; the client's id.
    int OpenTrade(SecondClient bo, int boId)
    {
        int cyId = ((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID;
        bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_PC_TRADE_OFFER, new sP_CL2FE_REQ_PC_TRADE_OFFER { iID_From = boId, iID_To = cyId, iID_Request = boId });
        Assert.True(Prompt("bo Lee offers you a trade."), "the offer shows");
        Host.Key("return");
        Assert.True(Until("Accept", 30));
        Host.Click("Accept");
        Assert.True(Until("MY OFFER", 100), "the trade opens");
        Assert.True(Reached("-> 0x31000044 sP_FE2CL_REP_PC_TRADE_OFFER_SUCC"));
        Engine.RunFrames(60);
        return cyId;
    }

    // bo confirms and the client's ACCEPT makes the exchange; what bo receives.
    sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC Exchange(SecondClient bo, int boId, int cyId)
    {
        bo.Send(0x13000027, new sP_CL2FE_REQ_PC_TRADE_CONFIRM { iID_From = boId, iID_To = cyId, iID_Request = boId });
        Assert.True(Until("ACCEPT", 100), "bo's confirm shows");
        Host.Click("ACCEPT");
        Assert.True(Until("The trade is complete.", 100));
        return bo.Receive(0x3100004A).GetStructT<sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC>(0);
    }

    // The count of the health packs the client's bag shows.
    static int PacksInTheBag() => Cached.InventoryManagerScript.PlayerInventoryList.Find(it => it.iSlotType == 1 && it.iID == 1 && it.ItemType == InventoryManagerScript.sItemType.eItemType_General).iOpt;

    // An item of the bag put up through its popup (a stack's count on the keypad first).
    void Offer(string icon, params string[] keys)
    {
        Host.ModifierClick(null, icon);
        Assert.True(Until("ADD", 60), "the item's popup offers to add it");
        foreach (string key in keys) { Host.Click(key); Engine.RunFrames(5); }
        Host.Click("ADD");
        Assert.True(Reached("-> 0x3100004C sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC"));
        Engine.RunFrames(30);
    }

    [Fact]
    public void ATradeAcceptedAtThePromptOpensTheTradeAndTheExchangeBringsTheOtherSidesTaros()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            int cyId = OpenTrade(bo, boId);
            // The client offers 120 taros on the keypad (My Stuff open beside it, its quick bar labelled 5 to 0).
            Host.Click("ADD TAROS");
            Assert.True(Until("Amount to Add", 30));
            foreach (string digit in new[] { "1", "2", "0" }) { Host.Click(digit); Engine.RunFrames(5); }
            Host.Click("ADD TO TRADE");
            Assert.True(Reached("-> 0x31000050 sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC"));
            // bo puts up 120 taros and confirms; the client's SUBMIT makes the exchange.
            bo.Send(0x1300002C, new sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER { iID_From = boId, iID_To = cyId, iID_Request = boId, iCandy = 120 });
            Exchange(bo, boId, cyId);
            var cy = (cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus));
            Assert.Equal(500, cy.iTaros); // 120 given, 120 taken
        }
    }

    // The five health packs put up and dragged from the offer back onto the bag are taken back (0x1300002B): back in the
    // bag, gone from bo's side of the offer, and the trade still ends in its exchange, with the packs kept.
    [Fact]
    public void AnItemTakenBackOutOfTheOfferIsInTheBagAgainAndTheTradeGoesOn()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            int cyId = OpenTrade(bo, boId);
            Offer("wpnicon_01", "5");
            Host.Drag("wpnicon_01", "nanoicon_101");
            Assert.True(Reached("-> 0x3100004E sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC"));
            var back = bo.Receive(0x3100004E).GetStructT<sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC>(0);
            Assert.Equal((7, 1, 5), (back.TradeItem.iType, back.TradeItem.iID, back.TradeItem.iOpt));
            Engine.RunFrames(10);
            Assert.Equal(5, PacksInTheBag());
            Assert.Equal(0, Exchange(bo, boId, cyId).Item[0].iID);
        }
    }

    // A Plain Tee, which its popup puts up with no count, is offered as the bag holds it, and bo receives it.
    [Fact]
    public void APlainTeePutUpInTheTradeGoesToTheOtherSide()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            int cyId = OpenTrade(bo, boId);
            Offer("nanoicon_101");
            sItemTrade tee = Exchange(bo, boId, cyId).Item[0];
            Assert.Equal((1, 1, 1), (tee.iType, tee.iID, tee.iOpt));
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

    // My Stuff puts the player's avatar in the inventory pose for the others: the client tells the server as it opens
    // (key i), and shows another player in the pose as the server tells it.
    [Fact]
    public void MyStuffsInventoryPoseShowsToTheOtherPlayer()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            Host.Key("i");
            Engine.RunFrames(10);
            Assert.Equal(0x10, bo.Receive(0x310000C4).GetStructT<sP_FE2CL_PC_SPECIAL_STATE_CHANGE>(0).iSpecialState & 0x10);
            var pose = (cnAvatarAnimation)UserContainer.SearchPlayer(boId).GetComponent(typeof(cnAvatarAnimation));
            bo.Send((uint)sPacketType.CL2FE_REQ_PC_SPECIAL_STATE_SWITCH, new sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH { iPC_ID = boId, iSpecialStateFlag = 0x10 });
            for (int i = 0; i < 100 && !pose.bInvenMode; i++) Engine.Frame();
            Assert.True(pose.bInvenMode);
        }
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
            bo.Receive(0x31000063); // its list on entering, empty
            Assert.Equal(1, bo.Receive(0x31000063).GetStructT<sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC>(0).iBuddyCnt);
            // The ring's MAKE A BUDDY on a buddy asks nothing of the server: the client says so, once the new buddy's
            // notice has gone.
            Engine.RunFrames(700);
            ClickOnTheRing(" MAKE A BUDDY");
            Assert.True(Prompt("bo Lee is already your buddy."));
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
            Engine.RunFrames(10);
            Assert.Equal(3, PacksInTheBag()); // the stack left, as the server holds it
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

    // The player ahead picked (the attack button twice) and its ring's button clicked.
    static void ClickOnTheRing(string button)
    {
        Host.Key("mouse 0");
        Engine.RunFrames(10);
        Host.Key("mouse 0");
        Assert.True(Until(button, 60), "the ring offers" + button);
        Host.Click(button);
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
            // bo steps behind the client's player, leaving its stall's own avatar ahead.
            bo.Send((uint)E_eTYPE.CL2FE_REQ_PC_STOP, new sP_CL2FE_REQ_PC_STOP { iX = 640000, iY = 128200 });
            Engine.RunFrames(60);
            ClickOnTheRing(" BROWSE STORE");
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
    // price; the Tee's price) go to the stall's first two positions; a listing taken back before the stall opens (the
    // packs' UNREGIST) leaves the list, and listed again it takes the first position again. The stall opened, an avatar
    // of its own, offers both to the other player. Once the Tee is sold, the owner's MANAGE MY STORE shows the packs
    // left, the Tee sold and the earnings; its STOP SELLING closes the stall for the other player too.
    [Fact]
    public void AStallSetUpFromMyStuffOffersBothListingsAndItsOwnerSeesWhatSoldAndStopsSelling()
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
            void List(string item, params string[] keys)
            {
                Host.RightClick(item);
                Engine.RunFrames(20);
                foreach (string key in keys) { Host.Click(key); Engine.RunFrames(5); }
                Host.Click("Add To Store");
                Engine.RunFrames(30);
            }
            List("wpnicon_01", "2", "ADD", "1", "2", "0");
            List("nanoicon_101", "2", "3", "4");
            Assert.Equal(2, Count("-> 0x3100010B sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC"));
            Host.Click("120 TAROS");
            Assert.True(Until("UNREGIST", 20), "one's own listing's popup offers it back");
            Host.Click("UNREGIST");
            Assert.True(Reached("-> 0x3100010D sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC"));
            Engine.RunFrames(10);
            Assert.DoesNotContain("120 TAROS", Host.LastFrameTexts);
            List("wpnicon_01", "2", "ADD", "1", "2", "0");
            Assert.Equal(3, Count("-> 0x3100010B sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC"));
            Host.Click("OPEN STORE");
            Assert.True(Reached("-> 0x3100010F sP_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC"));
            int stallId = bo.Receive(0x31000158).GetStructT<sP_FE2CL_STREETSTALL_INFO>(0).iStallPC_ID;
            bo.Send(0x13000096, new sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST { iStreetStallPC_ID = stallId });
            csSocketData list = bo.Receive(0x31000111);
            int head = Marshal.SizeOf(typeof(sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST)), size = Marshal.SizeOf(typeof(sCNStreetStall_ItemInfo_for_Client));
            Assert.Equal(2, list.GetStructT<sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST>(0).iItemListCount);
            var packs = list.GetStructT<sCNStreetStall_ItemInfo_for_Client>(head);
            var tee = list.GetStructT<sCNStreetStall_ItemInfo_for_Client>(head + size);
            Assert.Equal((0, 7, 2, 120), (packs.iListNum, (int)packs.Item.iType, packs.Item.iOpt, packs.iPrice));
            Assert.Equal((1, 1, 1, 234), (tee.iListNum, (int)tee.Item.iType, tee.Item.iOpt, tee.iPrice));
            bo.Send(0x13000097, new sP_CL2FE_PC_STREETSTALL_REQ_ITEM_BUY { iStreetStallPC_ID = stallId, iItemListNum = 1, iEmptyInvenSlotNum = 0 });
            bo.Receive(0x31000113);
            // The owner steps back from its stall and picks it.
            MissionTests.Hold("down", 10);
            ClickOnTheRing(" MANAGE MY STORE");
            Assert.True(Until("Collected 234 TAROS", 100), "the owner's view shows the earnings");
            Assert.Contains("120 TAROS", Host.LastFrameTexts);
            Engine.RunFrames(60); // the window slides in
            Host.Click("Sold Items");
            Assert.True(Until("Plain Tee", 10), "the Tee sold shows under Sold Items");
            Assert.Contains("234 TAROS", Host.LastFrameTexts);
            Host.Click("STOP SELLING");
            for (int i = 0; i < 30 && GameFrame.Instance().iCurMode == 28; i++) Engine.Frame();
            Assert.NotEqual(28, GameFrame.Instance().iCurMode);
            var closed = bo.Receive(0x3100007A).GetStructT<sP_FE2CL_PC_STATE_CHANGE>(0);
            Assert.Equal((stallId, 0), (closed.iPC_ID, (int)closed.iState));
        }
    }
}
