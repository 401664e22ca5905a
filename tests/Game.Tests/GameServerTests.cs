// The stand-in game server through the client's own socket, cipher and packets: the road from
// login to the world, and its refusals. Server and client share csSocketManager's statics in one
// process, so every step waits for its single reply before the next request.
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;
using static ClientRun;

public class GameServerTests : IDisposable
{
    readonly GameServer.GameService server = new GameServer.GameService(0, new GameServer.ServerSettings
    {
        StaffAccounts = { "gm" },
        StartTaros = 1000,
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 7, Type = 1, HP = 500, VendorId = 3 } },
        Vendors = { new GameServer.ServerSettings.VendorSetting { Id = 3, Items = { new GameServer.ServerSettings.VendorItem { Type = 0, Id = 5, Opt = 1, Price = 300, SellPrice = 120 } } } },
        Transports = { new GameServer.ServerSettings.TransportSetting { Id = 2, Type = 1, X = 800, Z = -300, Cost = 950 } },
        Attendance = { Days = { new GameServer.ServerSettings.AttendanceDay { Day = 1, Type = 0, Id = 6, Opt = 1 }, new GameServer.ServerSettings.AttendanceDay { Day = 2, Taros = 50 } } },
    });

    public GameServerTests() { server.Start(); }
    public void Dispose() { server.Dispose(); csSocketManager.Disconnect(); }

    // As cnNetworkManager.Update reads packets; packets of other types (the world the server sends
    // after loading) are passed over.
    static csSocketData Receive(uint type)
    {
        for (int i = 0; i < 500; i++)
        {
            csSocketManager.Update();
            csSocketData p = csSocketManager.GetPacket();
            if (p == null) { Thread.Sleep(5); continue; }
            csSocketManager.Decrypt_Data(p.m_PacketData, (int)p.m_iPacketSize);
            if (p.GetPacketType() == type) return p;
        }
        throw new TimeoutException("no reply 0x" + type.ToString("X8"));
    }

    sP_LS2CL_REP_LOGIN_SUCC Login(string id, string password)
    {
        csSocketManager.Connect("127.0.0.1", server.Port);
        Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = id, szPassword = password, iLoginType = 1, iClientVerC = 44 });
        var succ = Receive((uint)P_LS2CL.REP_LOGIN_SUCC).GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
        // As CnLoginMode does on this reply.
        csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(succ.uiSvrTime, succ.iCharCount + 1, succ.iSlotNum + 1);
        csSocketManager.FEKey = csSocketManager.Creat_64Bit_Key(csSocketManager.Get_DefaultKey(), 44, 1);
        return succ;
    }

    [Fact]
    public void NewAccountCreatesACharacterAndEntersTheWorld()
    {
        Assert.Equal(0, Login("ann", "pw").iCharCount);
        Send((uint)P_CL2LS.REQ_CHECK_CHAR_NAME, new sP_CL2LS_REQ_CHECK_CHAR_NAME { szFirstName = "Ann", szLastName = "Lee" });
        Receive((uint)P_LS2CL.REP_CHECK_CHAR_NAME_SUCC);
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 1, iGender = 1, szFirstName = "Ann", szLastName = "Lee" });
        long uid = Receive((uint)P_LS2CL.REP_SAVE_CHAR_NAME_SUCC).GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0).iPC_UID;
        Send((uint)P_CL2LS.REQ_CHAR_CREATE, new sP_CL2LS_REQ_CHAR_CREATE { PCStyle = new sPCStyle { iPC_UID = uid, iGender = 2, iHairColor = 0x102030 } });
        var created = Receive((uint)P_LS2CL.REP_CHAR_CREATE_SUCC).GetStructT<sP_LS2CL_REP_CHAR_CREATE_SUCC>(0);
        Assert.Equal("Ann", created.sPC_Style.szFirstName);
        Assert.Equal(1, created.sPC_Style2.iAppearanceFlag);
        Send((uint)P_CL2LS.REQ_CHAR_SELECT, new sP_CL2LS_REQ_CHAR_SELECT { iPC_UID = uid });
        Receive((uint)P_LS2CL.REP_CHAR_SELECT_SUCC);
        Send((uint)P_CL2LS.REQ_SHARD_SELECT, new sP_CL2LS_REQ_SHARD_SELECT { ShardNum = 1 });
        var shard = Receive((uint)P_LS2CL.REP_SHARD_SELECT_SUCC).GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>(0);

        // The client reads all 16 bytes of the address.
        string address = Encoding.Default.GetString(shard.g_FE_ServerIP);
        Assert.Equal(IPAddress.Loopback, IPAddress.Parse(address));
        csSocketManager.Connect(address, shard.g_FE_ServerPort);
        Send((uint)P_CL2FE.REQ_PC_ENTER, new sP_CL2FE_REQ_PC_ENTER { szID = "ann", iEnterSerialKey = shard.iEnterSerialKey });
        var enter = Receive((uint)P_FE2CL.REP_PC_ENTER_SUCC).GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);
        Assert.Equal("Lee", enter.PCLoadData2CL.PCStyle.szLastName);
        Assert.Equal(0x102030, enter.PCLoadData2CL.PCStyle.iHairColor);
        csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(enter.uiSvrTime, enter.iID + 1, enter.PCLoadData2CL.iFusionMatter + 1);
        Send((uint)P_CL2FE.REQ_PC_LOADING_COMPLETE, new sP_CL2FE_REQ_PC_LOADING_COMPLETE { iPC_ID = enter.iID });
        Assert.Equal(enter.iID, Receive((uint)P_FE2CL.REP_PC_LOADING_COMPLETE_SUCC).GetStructT<sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC>(0).iPC_ID);

        // The next login lists the character.
        Assert.Equal(1, Login("ann", "pw").iCharCount);
        Send((uint)P_CL2LS.REQ_SERVER_SELECT, new sP_CL2LS_REQ_SERVER_SELECT { ServerNum = 1 });
        var info = Receive((uint)P_LS2CL.REP_CHAR_INFO).GetStructT<sP_LS2CL_REP_CHAR_INFO>(0);
        Assert.Equal(uid, info.sPC_Style.iPC_UID);
    }

    [Fact]
    public void WrongPasswordGetsTheMismatchCode()
    {
        Login("bob", "right");
        csSocketManager.Connect("127.0.0.1", server.Port);
        Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = "bob", szPassword = "wrong", iLoginType = 1 });
        Assert.Equal(2, Receive((uint)P_LS2CL.REP_LOGIN_FAIL).GetStructT<sP_LS2CL_REP_LOGIN_FAIL>(0).iErrorCode);
    }

    // A new account's character from login into the world, as the road above takes it.
    sP_FE2CL_REP_PC_ENTER_SUCC EnterWorld(string id)
    {
        Login(id, "pw");
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 1, iGender = 1, szFirstName = id, szLastName = "Lee" });
        long uid = Receive((uint)P_LS2CL.REP_SAVE_CHAR_NAME_SUCC).GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0).iPC_UID;
        Send((uint)P_CL2LS.REQ_CHAR_SELECT, new sP_CL2LS_REQ_CHAR_SELECT { iPC_UID = uid });
        Receive((uint)P_LS2CL.REP_CHAR_SELECT_SUCC);
        Send((uint)P_CL2LS.REQ_SHARD_SELECT, new sP_CL2LS_REQ_SHARD_SELECT { ShardNum = 1 });
        var shard = Receive((uint)P_LS2CL.REP_SHARD_SELECT_SUCC).GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>(0);
        csSocketManager.Connect(Encoding.Default.GetString(shard.g_FE_ServerIP), shard.g_FE_ServerPort);
        Send((uint)P_CL2FE.REQ_PC_ENTER, new sP_CL2FE_REQ_PC_ENTER { szID = id, iEnterSerialKey = shard.iEnterSerialKey });
        var enter = Receive((uint)P_FE2CL.REP_PC_ENTER_SUCC).GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);
        csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(enter.uiSvrTime, enter.iID + 1, enter.PCLoadData2CL.iFusionMatter + 1);
        Send((uint)P_CL2FE.REQ_PC_LOADING_COMPLETE, new sP_CL2FE_REQ_PC_LOADING_COMPLETE { iPC_ID = enter.iID });
        Receive((uint)P_FE2CL.REP_PC_LOADING_COMPLETE_SUCC);
        return enter;
    }

    [Fact]
    public void StaffUserLevelAndTheStaffGiveItemOnlyForAnAccountTheSettingsName()
    {
        var give = new sP_CL2FE_REQ_PC_GIVE_ITEM { eIL = 1, iSlotNum = 3, Item = new sItemBase { iType = 0, iID = 9 } };
        Assert.True(EnterWorld("ann").PCLoadData2CL.iUserLevel > 50);
        Send(0x1300001A, give);
        Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_FAIL);
        Assert.True(EnterWorld("gm").PCLoadData2CL.iUserLevel <= 50);
        Send(0x1300001A, give);
        Assert.Equal(9, Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_SUCC).GetStructT<sP_FE2CL_REP_PC_GIVE_ITEM_SUCC>(0).Item.iID);
    }

    [Fact]
    public void ChatLineIsEchoedAndANormalUsersCommandRefused()
    {
        int id = EnterWorld("ann").iID;
        Send((uint)PACKET_ID.P_CL2FE_REQ_SEND_FREECHAT_MESSAGE, new sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE { szFreeChat = "hello" });
        var line = Receive((uint)FEPacketType.P_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC).GetStructT<sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC>(0);
        Assert.Equal((id, "hello", "ann Lee"), (line.iPC_ID, line.szFreeChat, line.szPlayerName));
        Send((uint)PACKET_ID.P_CL2FE_REQ_SEND_FREECHAT_MESSAGE, new sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE { szFreeChat = "/cashmall" });
        Assert.Equal("/cashmall", Receive((uint)FEPacketType.P_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL).GetStructT<sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL>(0).szFreeChat);
    }

    [Fact]
    public void VendorBuyAndSellChangeInventoryAndTaros()
    {
        EnterWorld("ann");
        Send((uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_START, new sP_CL2FE_REQ_PC_VENDOR_START { iNPC_ID = 1, iVendorID = 3 });
        Receive((uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_START_SUCC);
        var item = new sItemBase { iType = 0, iID = 5, iOpt = 1 };
        Send((uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_BUY, new sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY { iVendorID = 3, Item = item, iInvenSlotNum = 4 });
        var buy = Receive((uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC).GetStructT<sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC>(0);
        Assert.Equal((700, 4, (short)5), (buy.iCandy, buy.iInvenSlotNum, buy.Item.iID));
        // The slot is taken now.
        Send((uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_BUY, new sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY { iVendorID = 3, Item = item, iInvenSlotNum = 4 });
        Receive((uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_FAIL);
        Send((uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_SELL, new sP_CL2FE_REQ_PC_VENDOR_ITEM_SELL { iInvenSlotNum = 4, iItemCnt = 1 });
        var sell = Receive((uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC).GetStructT<sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC>(0);
        Assert.Equal((820, (short)5, (short)0), (sell.iCandy, sell.Item.iID, sell.ItemStay.iID));
        // Bought back for what it fetched, from row 0 of the buy-back list.
        Send((uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY, new sP_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY { iVendorID = 3, iListID = 0, Item = item, iInvenSlotNum = 9 });
        Assert.Equal(700, Receive((uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC).GetStructT<sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC>(0).iCandy);
    }

    [Fact]
    public void InspectAnswersAboutAHeldCharacterAndErrsForNone()
    {
        int id = EnterWorld("ann").iID;
        Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_PLAYER_INSPECT, new sP_CL2FE_REQ_PC_PLAYER_INSPECT { reqCharacterID = id });
        Assert.Equal("ann", Receive((uint)FEPacketType.P_FE2CL_REP_PC_PLAYER_INSPECT).GetStructT<sP_FE2CL_REP_PC_PLAYER_INSPECT>(0).PCStyle.szFirstName);
        Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_PLAYER_INSPECT, new sP_CL2FE_REQ_PC_PLAYER_INSPECT { reqCharacterID = id + 100 });
        Assert.Equal(10, Receive((uint)FEPacketType.P_FE2CL_ERROR).GetStructT<sP_FE2CL_ERROR>(0).iErrorCode);
    }

    [Fact]
    public void AttackOnAnNpcLowersItsHP()
    {
        EnterWorld("ann");
        var npc = Receive(0x3100000B).GetStructT<sP_FE2CL_NPC_ENTER>(0).NPCAppearanceData;
        // As cnAvatarAttack sends it: the NPC ids follow the header.
        var p = new csSocketData();
        p.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs)) + 4, (uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_NPCs);
        p.SetStruct(new sP_CL2FE_REQ_PC_ATTACK_NPCs { iNPCCnt = 1 }, 0);
        p.SetStruct(npc.iNPC_ID, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs)));
        csSocketManager.Send(p);
        var reply = Receive((uint)PACKET_ID.P_FE2CL_PC_ATTACK_NPCs_SUCC);
        var hit = reply.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_NPCs_SUCC)));
        Assert.Equal((7, 500 - GameServer.GameService.HitDamage), (hit.iID, hit.iHP));
        Assert.Equal(hit.iHP, server.NpcHP(7));
    }

    [Fact]
    public void PlayersInTheShardSeeEachOtherAndMovesAreForwarded()
    {
        using (var bob = new SecondClient())
        {
            int bobId = bob.Enter(server.Port, "bob").iID;
            int annId = EnterWorld("ann").iID;
            Assert.Equal(bobId, Receive(0x31000003).GetStructT<sP_FE2CL_PC_NEW>(0).PCAppearanceData.iID);
            Assert.Equal(annId, bob.Receive(0x31000003).GetStructT<sP_FE2CL_PC_NEW>(0).PCAppearanceData.iID);
            Send((uint)E_eTYPE.CL2FE_REQ_PC_MOVE, new sP_CL2FE_REQ_PC_MOVE { iX = 120, iZ = -40, iAngle = 90 });
            var move = bob.Receive(0x31000008).GetStructT<sP_FE2CL_PC_MOVE>(0);
            Assert.Equal((annId, 120, -40, 90), (move.iID, move.iX, move.iZ, move.iAngle));
        }
    }

    [Fact]
    public void BankIsTheUnpaidHalfAndItemsMoveIntoIt()
    {
        EnterWorld("ann");
        Send((uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_BUY, new sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY { iVendorID = 3, Item = new sItemBase { iType = 0, iID = 5 }, iInvenSlotNum = 2 });
        Receive((uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC);
        Send(0x1300002E, new sP_CL2FE_REQ_PC_BANK_OPEN { iNPC_ID = 7 });
        Assert.Equal(0, Receive(0x31000056).GetStructT<sP_FE2CL_REP_PC_BANK_OPEN_SUCC>(0).iExtraBank);
        Send((uint)PACKET_ID.P_CL2FE_REQ_ITEM_MOVE, new sP_CL2FE_REQ_ITEM_MOVE { eFrom = 1, iFromSlotNum = 2, eTo = 3, iToSlotNum = 59 });
        var move = Receive((uint)PACKET_ID.P_FE2CL_PC_ITEM_MOVE_SUCC).GetStructT<sP_FE2CL_PC_ITEM_MOVE_SUCC>(0);
        Assert.Equal(((short)0, (short)5), (move.FromSlotItem.iID, move.ToSlotItem.iID));
        Send(0x1300002E, new sP_CL2FE_REQ_PC_BANK_OPEN { iNPC_ID = 7 });
        Assert.Equal(5, Receive(0x31000056).GetStructT<sP_FE2CL_REP_PC_BANK_OPEN_SUCC>(0).aBank[59].iID);
    }

    [Fact]
    public void MailCarriesTarosAndAnItemToTheAddressee()
    {
        using (var bob = new SecondClient())
        {
            long bobUid = bob.Enter(server.Port, "bob").PCLoadData2CL.PCStyle.iPC_UID;
            EnterWorld("ann");
            Send((uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_BUY, new sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY { iVendorID = 3, Item = new sItemBase { iType = 0, iID = 5 }, iInvenSlotNum = 1 });
            Receive((uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC);
            var items = new sEmailItemInfoFromCL[4];
            items[0] = new sEmailItemInfoFromCL { iSlotNum = 1, ItemInven = new sItemBase { iType = 0, iID = 5 } };
            Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_SEND_EMAIL, new sP_CL2FE_REQ_PC_SEND_EMAIL { iTo_PCUID = bobUid, iCash = 200, aItem = items, szSubject = "hi", szContent = "for you" });
            Assert.Equal(500, Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_SEND_EMAIL_SUCC).GetStructT<sP_FE2CL_REP_PC_SEND_EMAIL_SUCC>(0).iCandy);

            bob.Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST, new sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST { iPageNum = 1 });
            sEmailInfo mail = bob.Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC).GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC>(0).aEmailInfo[0];
            Assert.Equal(("hi", "ann", 1), (mail.szSubject, mail.szFirstName, mail.iItemCandyFlag));
            bob.Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_CANDY, new sP_CL2FE_REQ_PC_RECV_EMAIL_CANDY { iEmailIndex = mail.iEmailIndex });
            Assert.Equal(1200, bob.Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC).GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC>(0).iCandy);
            bob.Send((uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_ITEM, new sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM { iEmailIndex = mail.iEmailIndex, iEmailItemSlot = 1, iSlotNum = 0 });
            Assert.Equal(5, bob.Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_SUCC).GetStructT<sP_FE2CL_REP_PC_GIVE_ITEM_SUCC>(0).Item.iID);
            bob.Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC);
        }
    }

    [Fact]
    public void TransportTakesTheFareAndMovesThePlayerOrIsRefused()
    {
        EnterWorld("ann");
        Send((uint)FECL_TYPE.P_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION, new sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION { iNPC_ID = 7, iTransporationID = 2, eIL = 4 });
        var warp = Receive(0x310000C1).GetStructT<sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC>(0);
        Assert.Equal((1, 800, -300, 50), (warp.eTT, warp.iX, warp.iZ, warp.iCandy));
        Send((uint)FECL_TYPE.P_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION, new sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION { iNPC_ID = 7, iTransporationID = 2, eIL = 4 });
        Assert.Equal((int)CI_ERROR.CI_NO_ENOUGH_MONEY, Receive((uint)FECL_TYPE.P_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL).GetStructT<sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL>(0).iErrorCode);
    }

    [Fact]
    public void TaskRunsOnceUntilStopped()
    {
        EnterWorld("ann");
        Send(0x1300000B, new sP_CL2FE_REQ_PC_TASK_START { iTaskNum = 12 });
        Assert.Equal(12, Receive(0x3100001C).GetStructT<sP_FE2CL_REP_PC_TASK_START_SUCC>(0).iTaskNum);
        Send(0x1300000B, new sP_CL2FE_REQ_PC_TASK_START { iTaskNum = 12 });
        Receive(0x3100001D);
        Send(0x13000012, new sP_CL2FE_REQ_PC_TASK_STOP { iTaskNum = 12 });
        Receive(0x3100002D);
        Send(0x1300000C, new sP_CL2FE_REQ_PC_TASK_END { iTaskNum = 12 });
        Receive(0x3100001F);
    }

    [Fact]
    public void RankingPageListsHeldCharactersAndShowsOne()
    {
        int id = EnterWorld("ann").iID;
        Send((uint)EventTypes.REQ_RANKING_PAGE_EVENT, new sP_CL2FE_REQ_RANKING_PAGE { reqCategory = 0, reqPageNum = 1 });
        var page = Receive(0x31000138).GetStructT<sP_FE2CL_REP_RANKING_PAGE>(0);
        Assert.Equal((1, id, "ann Lee", 0), (page.iTotalPage, page.aRankingSlots[0].iID, page.aRankingSlots[0].szName, page.aRankingSlots[1].iID));
        Send((uint)EventTypes.REQ_RANKING_PLAYER_EVENT, new sP_CL2FE_REQ_RANKING_PLAYER { iPlayerID = id });
        Assert.Equal("ann", Receive(0x31000139).GetStructT<sP_FE2CL_REP_RANKING_PLAYER>(0).PCStyle.szFirstName);
    }

    [Fact]
    public void UnpaidAccountGetsNoPaidCharacterSlot()
    {
        Login("ann", "pw");
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 3, szFirstName = "ann", szLastName = "Lee" });
        Receive((uint)P_LS2CL.REP_SAVE_CHAR_NAME_FAIL);
    }

    [Fact]
    public void AttendanceGivesOneDayInOrderOncePerCalendarDay()
    {
        EnterWorld("ann");
        Assert.Equal(new short[] { 1, 0 }, Receive(0x31000132).GetStructT<sP_FE2CL_REP_ATTENDANCE_EVENT>(0).aPlayerDayRewardArr[..2]);
        Send(0x130000A6, new sP_CL2FE_REQ_ATTENDANCE_EVENT { reqAttendanceDay = 0 });
        Assert.Equal(6, Receive((uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_SUCC).GetStructT<sP_FE2CL_REP_PC_GIVE_ITEM_SUCC>(0).Item.iID);
        var claimed = Receive(0x31000132).GetStructT<sP_FE2CL_REP_ATTENDANCE_EVENT>(0);
        Assert.Equal((1, (short)2, (short)0), (claimed.iPlayerDayStreak, claimed.aPlayerDayRewardArr[0], claimed.aPlayerDayRewardArr[1]));
    }

    [Fact]
    public void StaffGivenNanoIsEquippedSummonedAndPutAwayByReequipping()
    {
        EnterWorld("gm");
        Send(0x13000044, new sP_CL2FE_REQ_PC_GIVE_NANO { iNanoID = 2 });
        Assert.Equal((short)2, Receive(0x31000053).GetStructT<sP_FE2CL_REP_PC_NANO_CREATE_SUCC>(0).iPC_Level);
        Send((uint)PACKET_ID.P_CL2FE_REQ_NANO_EQUIP, new sP_CL2FE_REQ_NANO_EQUIP { iNanoID = 2, iNanoSlotNum = 0 });
        Assert.Equal(0, Receive((uint)PACKET_ID.P_FE2CL_REP_NANO_EQUIP_SUCC).GetStructT<sP_FE2CL_REP_NANO_EQUIP_SUCC>(0).bNanoDeactive);
        Send((uint)PACKET_ID.P_CL2FE_REQ_NANO_ACTIVE, new sP_CL2FE_REQ_NANO_ACTIVE { iNanoSlotNum = 0 });
        Assert.Equal((short)0, Receive((uint)PACKET_ID.P_FE2CL_REP_NANO_ACTIVE_SUCC).GetStructT<sP_FE2CL_REP_NANO_ACTIVE_SUCC>(0).iActiveNanoSlotNum);
        Send((uint)PACKET_ID.P_CL2FE_REQ_NANO_EQUIP, new sP_CL2FE_REQ_NANO_EQUIP { iNanoID = 2, iNanoSlotNum = 0 });
        Assert.Equal(1, Receive((uint)PACKET_ID.P_FE2CL_REP_NANO_EQUIP_SUCC).GetStructT<sP_FE2CL_REP_NANO_EQUIP_SUCC>(0).bNanoDeactive);
    }
}
