// The stand-in game server through the client's own socket, cipher and packets: the road from
// login to the world, and its refusals. Server and client share csSocketManager's statics in one
// process, so every step waits for its single reply before the next request.
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

public class GameServerTests : IDisposable
{
    readonly GameServer.GameService server = new GameServer.GameService(0);

    public GameServerTests() { server.Start(); }
    public void Dispose() { server.Dispose(); csSocketManager.Disconnect(); }

    static void Send(uint type, object body)
    {
        var p = new csSocketData();
        p.InitPacket(Marshal.SizeOf(body.GetType()), type);
        p.SetStruct(body, 0);
        csSocketManager.Send(p);
    }

    // As cnNetworkManager.Update reads packets.
    static csSocketData Receive(uint type)
    {
        for (int i = 0; i < 500; i++)
        {
            csSocketManager.Update();
            csSocketData p = csSocketManager.GetPacket();
            if (p == null) { Thread.Sleep(5); continue; }
            csSocketManager.Decrypt_Data(p.m_PacketData, (int)p.m_iPacketSize);
            Assert.Equal(type, p.GetPacketType());
            return p;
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
}
