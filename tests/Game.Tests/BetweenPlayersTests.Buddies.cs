// Buddies and groups between the client's player and the test's own ones: buddy and group chat, a buddy deleted, a
// player ignored and taken back, the warp to a buddy, a buddy added by name, a buddy's online state.
using System;
using UnityEngine;
using Xunit;

public partial class BetweenPlayersTests
{
    static Status Me => (Status)UserContainer.GetPlayer().GetComponent(typeof(Status));

    // The chat opened (past its first 15 seconds, in which it refuses lines) on the FRIEND tab, the buddy's row picked.
    static void PickBuddy(string row)
    {
        while (Time.time < 16f) Engine.Frame();
        Host.Key("return");
        Engine.RunFrames(20);
        Host.Click("FRIEND");
        Assert.True(Until(row, 30), "the buddy list shows the buddy");
        Host.Click(row);
        Engine.RunFrames(10);
    }

    static bool Chat(string line) => WindowTests.Shows(line, 60);

    // The client's line goes to the buddy, and the buddy's answer shows below it on the FRIEND tab, the tab's lines kept
    // as its scroll is held to them.
    [Fact]
    public void ABuddyChatLineReachesTheBuddyAndItsAnswerShowsBelowOnTheFriendTab()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            BecomeBuddies(bo);
            PickBuddy("    bo Lee");
            Host.Type("hello buddy");
            Engine.RunFrames(5);
            Host.Click(" SEND");
            Assert.True(Reached("-> 0x31000069 sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC"));
            var line = bo.Receive(0x31000069).GetStructT<sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC>(0);
            Assert.Equal(("hello buddy", Me.iUniqueID), (line.szFreeChat, line.iFromPCUID));
            bo.Send(0x13000037, new sP_CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE { szFreeChat = "hi back", iBuddyPCUID = Me.iUniqueID, iBuddySlot = 0 });
            Assert.True(Chat("bo Lee: hi back"), "the buddy's answer shows");
            Assert.True(Chat("Cy Moss: hello buddy"), "the client's own line stays with it");
        }
    }

    // In bo's group with di, the client's line on the GROUP tab reaches both, and di's shows.
    [Fact]
    public void AGroupChatLineReachesEachMemberOfAGroupOfThree()
    {
        using (var bo = new SecondClient())
        using (var di = new SecondClient())
        {
            int boId = EnterBoth(bo);
            int diId = di.Enter(Server.Port, "di").iID;
            bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_PC_GROUP_INVITE, new sP_CL2FE_REQ_PC_GROUP_INVITE { iID_To = Me.iID });
            Assert.True(Prompt("bo Lee invites you to a group."));
            Host.Key("return");
            Assert.True(Until("Accept", 30));
            Host.Click("Accept");
            bo.Send((uint)PacketType.PKTID_C2S.CL2FE_REQ_PC_GROUP_INVITE, new sP_CL2FE_REQ_PC_GROUP_INVITE { iID_To = diId });
            Engine.RunFrames(5);
            di.Receive(0x31000086);
            di.Send(0x1300004E, new sP_CL2FE_REQ_PC_GROUP_JOIN { iID_From = boId });
            var group = (cnGroupManager)UnityEngine.Object.FindObjectOfType(typeof(cnGroupManager));
            for (int i = 0; i < 100 && group.m_iGroupSize != 3; i++) Engine.Frame();
            Assert.Equal(3, group.m_iGroupSize);
            while (Time.time < 16f) Engine.Frame();
            Host.Click("GROUP");
            Engine.RunFrames(20);
            Host.Type("hi group");
            Engine.RunFrames(5);
            Host.Click(" SEND");
            Assert.True(Reached("-> 0x310000B5 sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC"));
            foreach (SecondClient member in new[] { bo, di })
                Assert.Equal("hi group", member.Receive(0x310000B5).GetStructT<sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC>(0).szFreeChat);
            di.Send(0x13000063, new sP_CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE { szFreeChat = "hi all" });
            Assert.True(Chat("di Lee: hi all"), "a member's line shows on the GROUP tab");
        }
    }

    // DELETE, confirmed, takes the buddy off both lists.
    [Fact]
    public void ABuddyDeletedFromTheFriendListLeavesBothLists()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            BecomeBuddies(bo);
            PickBuddy("    bo Lee");
            Host.Click("DELETE");
            Assert.True(Until("Remove bo from your buddy list?", 30), "the removal is confirmed first");
            Host.Click("OKAY");
            Assert.True(Reached("-> 0x31000073 sP_FE2CL_REP_REMOVE_BUDDY_SUCC"));
            Assert.Equal(Me.iUniqueID, bo.Receive(0x31000073).GetStructT<sP_FE2CL_REP_REMOVE_BUDDY_SUCC>(0).iBuddyPCUID);
            Engine.RunFrames(20);
            Assert.DoesNotContain("    bo Lee", Host.LastFrameTexts);
            Assert.Equal(0, ((cnBuddySystemManager)UnityEngine.Object.FindObjectOfType(typeof(cnBuddySystemManager))).m_sBuddyList[0].iPCUID);
        }
    }

    // The ring's IGNORE PLAYER hides the other player's world chat (a buddy's slot marked blocked, another player's put
    // in one); UNIGNORE PLAYER shows it again.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnIgnoredPlayersChatIsHiddenUntilUnignored(bool buddy)
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            if (buddy) BecomeBuddies(bo);
            foreach (var (button, said) in new[] { (" IGNORE PLAYER", "one"), (" UNIGNORE PLAYER", "two") })
            {
                Host.Key("mouse 0");
                Engine.RunFrames(10);
                Host.Key("mouse 0");
                Assert.True(Until(button, 60), "the player's ring offers " + button);
                Host.Click(button);
                Assert.True(Reached(button == " IGNORE PLAYER" ? (buddy ? "-> 0x31000071 sP_FE2CL_REP_SET_BUDDY_BLOCK_SUCC" : "-> 0x310000CB sP_FE2CL_REP_SET_PC_BLOCK_SUCC") : "-> 0x31000073 sP_FE2CL_REP_REMOVE_BUDDY_SUCC"));
                Engine.RunFrames(30);
                bo.Send((uint)PACKET_ID.P_CL2FE_REQ_SEND_FREECHAT_MESSAGE, new sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE { szFreeChat = said });
                bo.Receive(0x310001ED); // said to the shard, the client too
            }
            Assert.True(Chat("bo Lee: two"), "the line said after UNIGNORE shows");
            Assert.False(Host.LastFrameTexts.Exists(t => t.EndsWith("bo Lee: one")), "the line said while ignored does not");
        }
    }

    // The ring's IGNORE PLAYER answered after the player has left (its avatar gone from the client) is recorded as
    // blocked all the same, under its id.
    [Fact]
    public void APlayerIgnoredWhoHasLeftByTheReplyIsRecordedBlocked()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            long boUid = ((Status)UserContainer.SearchPlayer(boId).GetComponent(typeof(Status))).iUniqueID;
            bo.Dispose();
            for (int i = 0; i < 100 && UserContainer.SearchPlayer(boId) != null; i++) Engine.Frame();
            Assert.Null(UserContainer.SearchPlayer(boId));
            // The ring's request (NpcIconMode), as it was sent while the player stood there.
            CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_SET_PC_BLOCK)), (int)PacketType.PKTID_C2S.CL2FE_REQ_SET_PC_BLOCK,
                new sP_CL2FE_REQ_SET_PC_BLOCK { iBlock_ID = boId, iBlock_PCUID = boUid });
            Assert.True(Reached("-> 0x310000CB sP_FE2CL_REP_SET_PC_BLOCK_SUCC"));
            Engine.RunFrames(5);
            var slot = ((cnBuddySystemManager)UnityEngine.Object.FindObjectOfType(typeof(cnBuddySystemManager))).m_sBuddyList[0];
            Assert.Equal((boId, boUid, 1), (slot.iID, slot.iPCUID, (int)slot.bBlocked));
        }
    }

    // WARP, confirmed, takes the client's player to the buddy; a second warp within the cooldown is refused by the client.
    [Fact]
    public void AWarpToABuddyTakesThePlayerThereAndASecondOneWaitsForTheCooldown()
    {
        using (var bo = new SecondClient())
        {
            int boId = EnterBoth(bo);
            BecomeBuddies(bo);
            bo.Send((uint)E_eTYPE.CL2FE_REQ_PC_STOP, new sP_CL2FE_REQ_PC_STOP { iX = 640000, iY = 118000 }); // 100 m ahead
            PickBuddy("    bo Lee");
            Host.Click("WARP");
            Assert.True(Until("Warp to bo Lee?", 30), "the warp is confirmed first");
            Host.Click("OKAY");
            Transform me = UserContainer.GetPlayer().transform, there = null;
            for (int i = 0; i < 300 && !(there != null && Vector3.Distance(me.position, there.position) < 1f); i++) { Engine.Frame(); there = UserContainer.SearchPlayer(boId); }
            Assert.True(Vector3.Distance(me.position, there.position) < 1f, "the player stands at the buddy's place");
            Host.Click("    bo Lee");
            Engine.RunFrames(10);
            Host.Click("WARP");
            Assert.True(Prompt("You can warp to a buddy again in"), "the cooldown refuses the second warp");
        }
    }

    // ADD with a name sends the request to that player, whose accept makes the two buddies.
    [Fact]
    public void ABuddyAddedByNameGetsTheRequestAndItsAcceptIsAnnounced()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            PickBuddy("ADD");
            Assert.True(Until("ADD BUDDY", 30), "the name is asked for");
            Host.Type("bo Lee");
            Engine.RunFrames(5);
            Host.Click("ADD");
            Assert.True(Reached("-> 0x310000FE sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC"));
            var asked = bo.Receive(0x310000FE).GetStructT<sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC>(0);
            Assert.Equal(("Cy", "Moss"), (asked.szFirstName, asked.szLastName));
            bo.Send((uint)PACKET_ID.PC_FIND_NAME_ACCEPT_BUDDY, new sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY { iBuddyPCUID = asked.iPCUID, szFirstName = "Cy", szLastName = "Moss", iAcceptFlag = 1 });
            Assert.True(Prompt("bo Lee is now your buddy."), "the new buddy is announced");
        }
    }

    // A buddy's leaving is announced; a new start of the client finds its buddy list sent on entering.
    [Fact]
    public void ABuddyLeavingIsAnnouncedAndANewStartHoldsTheBuddyList()
    {
        using (var bo = new SecondClient())
        {
            EnterBoth(bo);
            BecomeBuddies(bo);
            bo.Dispose();
            Assert.True(Chat("bo Lee is now offline."), "the buddy's leaving is announced");
            EndClient();
            EnterWorld("cy");
            PickBuddy("    bo Lee");
        }
    }
}
