// A second player beside the client's own, through its own socket and keys and the client's cipher and packets: an
// account of its own entered into the shard, to be seen by the client and to send moves it replays.
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

/// <summary>
/// Logs a second account into the server and enters it into a shard, keeping the socket and the
/// keys the client's packets need. Enter drives the whole sequence through Send and Receive, so it
/// must run before any other Send or Receive. Each packet travels as a four-byte length followed by
/// its body, encrypted with the current key. Connect resets that key to the cipher default on every
/// new socket, and Enter then replaces it twice from the server's replies.
/// </summary>
public sealed class SecondClient : IDisposable
{
    TcpClient tcp;
    ulong key, feKey;

    static void Read(NetworkStream stream, byte[] buffer, int count)
    {
        // Loops until count bytes have arrived, and a read that returns no bytes still counts as
        // one, so the loop always ends.
        for (int read = 0; read < count; ) read += Math.Max(1, stream.Read(buffer, read, count - read));
    }

    public void Send(uint type, object body)
    {
        var p = new csSocketData();
        // The packet is sized to the marshalled size of the body's struct.
        p.InitPacket(Marshal.SizeOf(body.GetType()), type);
        p.SetStruct(body, 0);
        GameServer.SessionCipher.Encrypt(p.m_PacketData, (int)p.m_iPacketSize, key);
        // The length goes out as four plain bytes ahead of the encrypted body, which matches what
        // Receive reads first.
        tcp.GetStream().Write(BitConverter.GetBytes(p.m_iPacketSize));
        tcp.GetStream().Write(p.m_PacketData, 0, (int)p.m_iPacketSize);
    }

    // Replies to game server requests come with the FE key (bGameSvn).
    public csSocketData Receive(uint type)
    {
        while (true)
        {
            var p = new csSocketData();
            Read(tcp.GetStream(), p.m_PacketData, 4);
            p.m_iPacketSize = BitConverter.ToUInt32(p.m_PacketData, 0);
            Read(tcp.GetStream(), p.m_PacketData, (int)p.m_iPacketSize);
            GameServer.SessionCipher.Decrypt(p.m_PacketData, (int)p.m_iPacketSize, type >= 0x31000000 ? feKey : key);
            // Packets of any other type are read and dropped, so a missing reply ends only through
            // the five-second read timeout.
            if (p.GetPacketType() == type) return p;
        }
    }

    public sP_FE2CL_REP_PC_ENTER_SUCC Enter(int port, string id, sbyte channel = 1)
    {
        Connect(port);
        Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = id, szPassword = "pw", iLoginType = 1, iClientVerC = 44 });
        var login = Receive((uint)P_LS2CL.REP_LOGIN_SUCC).GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
        key = csSocketManager.Creat_64Bit_Key(login.uiSvrTime, 1, login.iSlotNum + 1);
        // The 44 here is the same value sent as iClientVerC in the login request.
        feKey = csSocketManager.Creat_64Bit_Key(GameServer.SessionCipher.Default, 44, 1);
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 1, iGender = 1, szFirstName = id, szLastName = "Lee" });
        long uid = Receive((uint)P_LS2CL.REP_SAVE_CHAR_NAME_SUCC).GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0).iPC_UID;
        Send((uint)P_CL2LS.REQ_CHAR_SELECT, new sP_CL2LS_REQ_CHAR_SELECT { iPC_UID = uid });
        Receive((uint)P_LS2CL.REP_CHAR_SELECT_SUCC);
        Send((uint)P_CL2LS.REQ_SHARD_SELECT, new sP_CL2LS_REQ_SHARD_SELECT { ShardNum = channel });
        var shard = Receive((uint)P_LS2CL.REP_SHARD_SELECT_SUCC).GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>(0);
        // Connect resets key to the default, so REQ_PC_ENTER is encrypted with that default.
        Connect(shard.g_FE_ServerPort);
        Send((uint)P_CL2FE.REQ_PC_ENTER, new sP_CL2FE_REQ_PC_ENTER { szID = id, iEnterSerialKey = shard.iEnterSerialKey });
        var enter = Receive((uint)P_FE2CL.REP_PC_ENTER_SUCC).GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);
        // From here on the key is derived from the reply, with the ID and fusion matter each plus
        // one.
        key = csSocketManager.Creat_64Bit_Key(enter.uiSvrTime, enter.iID + 1, enter.PCLoadData2CL.iFusionMatter + 1);
        Send((uint)P_CL2FE.REQ_PC_LOADING_COMPLETE, new sP_CL2FE_REQ_PC_LOADING_COMPLETE { iPC_ID = enter.iID });
        Receive((uint)P_FE2CL.REP_PC_LOADING_COMPLETE_SUCC);
        return enter;
    }

    void Connect(int port)
    {
        // Closes any earlier socket, since the login and shard connections are used one after the
        // other.
        tcp?.Dispose();
        tcp = new TcpClient("127.0.0.1", port);
        tcp.GetStream().ReadTimeout = 5000;
        key = GameServer.SessionCipher.Default;
    }

    public void Dispose() { tcp?.Dispose(); }
}
