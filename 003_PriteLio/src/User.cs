/*
 * Frames, encrypts and buffers TCP game packets. csSocketManager owns one static csSocket. Its
 * Send encrypts the payload in place with the current key, prefixes the payload length as four
 * BitConverter bytes and writes the frame. Update polls the stream, collects bytes in an 8 KB
 * buffer and copies each complete frame into a pooled csSocketData taken from the manager's ring,
 * where GetPacket later hands it out. csSocketData keeps a 4-byte packet type in front of
 * marshaled structs and reads and writes structs at offsets past that type. Any send or receive
 * exception sets bConnetOut, which stops further I/O, and shows a system message box.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;

using UnityEngine;

public class csSocket : TcpClient
{
    Thread s;

    /// <summary>
    /// Each read is at most packetBuffSize bytes, and readDataBuffSize caps the unparsed bytes held
    /// at once, so a frame fits only if its payload is at most 8188 bytes (8192 minus the prefix).
    /// </summary>
    protected static readonly int packetBuffSize = 1024 * 4;
    protected static readonly int readDataBuffSize = 1024 * 8;
    protected static readonly int typeSkip = 4; // packetsize or packettype size

    /// <summary>
    /// Number of valid bytes at the start of m_ReadDataBuffer; a partial frame waits there between
    /// Update calls.
    /// </summary>
    int curReadBuffsize = 0;

    public Byte[] m_ReadDataBuffer = new Byte[readDataBuffSize];
    Byte[] myReadBuffer = new Byte[packetBuffSize];
    /// <summary>
    /// Scratch copy of the read buffer used while shifting leftover bytes to the front.
    /// </summary>
    Byte[] CopyTemp = new Byte[readDataBuffSize];

    /// <summary>
    /// Only ReadPacket adds to this queue; Update delivers frames through the manager's pool
    /// instead.
    /// </summary>
    public Queue m_PacketQueue = new Queue();
    protected bool m_bLoop = true;

    public csSocket()
    {
        s = null;
        ReceiveBufferSize = packetBuffSize;
        SendBufferSize = packetBuffSize;
    }
    /// <summary>
    /// Finalizer path: closing stops the reader thread, if one was set, before the client is
    /// closed.
    /// </summary>
    ~csSocket()
    {
        CloseSocket();
    }

    public void Send(csSocketData p)
    {
        if (p == null)
        {
            Debug.Log("SocketData Null");
            return;
        }

        // Wire size is the payload plus the 4-byte prefix, so a 20-byte payload sends 24 bytes;
        // the prefix carries only the payload length.
        int tot_size = (int)(p.m_iPacketSize + typeSkip);
        // Encrypts the caller's buffer in place, so the csSocketData stays encrypted after the
        // call even when the send is skipped below.
        csSocketManager.Encrypt_Data(p.m_PacketData, (int)p.m_iPacketSize);

        Byte[] buffer = new Byte[tot_size];
        int offset = 0;

        // size 입력
        Buffer.BlockCopy(BitConverter.GetBytes(p.m_iPacketSize), 0, buffer, offset, typeSkip);
        offset += typeSkip;

        Array.Copy(p.m_PacketData, 0, buffer, offset, p.m_iPacketSize);
        offset += (int)p.m_iPacketSize;

		if ( csSocketManager.bConnetOut == true )
		{
			return;
		}
        NetworkStream networkStream = GetStream();

        try{
        	if (networkStream != null && networkStream.CanWrite)
        	{	
                networkStream.Write(buffer, 0, offset);
        	}			   
        }
        catch(System.Exception e)
        {
			// The event is sent with eManager.Frame, and its slot 0 is read back as the GameObject
			// passed to the system message box.
			CnEvent fevt = new CnEvent(18, 0);
			CnEvent.SendEvent(fevt, new object[] { eManager.Frame});
			GameObject obj = (GameObject)fevt[0];

			// With this flag set, both Send and Update return early until Connect clears it.
			csSocketManager.bConnetOut = true;

			cnSystemMessageManager.SendSystemMessageBox(obj, 216, "", "", null);
        }
    }

    public csSocketData Read()
    {
        return null;
    }

    public void ReadQueue(System.Collections.Queue buffQue)
    {
    }

    /// <summary>
    /// The reader thread is stopped first: the loop flag is cleared, the thread is interrupted and
    /// then joined. The client is closed last.
    /// </summary>
    public void CloseSocket()
    {
        if (s != null)
        {
            m_bLoop = false;
            s.Interrupt();
            s.Join();
        }
        this.Close();
    }

    /// <summary>
    /// Reads everything currently available, then splits off complete frames in order. Payloads are
    /// stored still encrypted, exactly as received.
    /// </summary>
    public void Update()
    {
        UInt32 m_PacketSize = 0;

        if (this.Active == false)
            return;

		if ( csSocketManager.bConnetOut == true )
		{
			return;
		}
        NetworkStream networkStream = GetStream();

        try
        {
            if (networkStream != null && networkStream.CanRead)
            {                             
                // Each read asks for no more than the free space: with 7000 bytes buffered, at
                // most 1192 are requested.
                while (networkStream.DataAvailable && curReadBuffsize < readDataBuffSize)
                {
                    int get_size = networkStream.Read(myReadBuffer, 0, Math.Min(packetBuffSize, readDataBuffSize - curReadBuffsize));
                    if (get_size > 0)
                    {
                        Array.Copy(myReadBuffer, 0, m_ReadDataBuffer, curReadBuffsize, get_size);
                        curReadBuffsize += get_size;
                    }                    
                }

                while (curReadBuffsize >= typeSkip)
                {
                    if (curReadBuffsize >= 4)
                    {
                        m_PacketSize = BitConverter.ToUInt32(m_ReadDataBuffer, 0);
                    }
                    
                    // Suppose 30 bytes are buffered and the prefix says 20. The 24-byte frame is
                    // taken, 6 bytes move to the front and the loop checks again. If the prefix
                    // said 40, the loop would stop and wait for more data.
                    if (curReadBuffsize >= m_PacketSize + typeSkip)
                    {
                        // data save                
                        csSocketData sockData = csSocketManager.GetSocketData();
                        sockData.m_iPacketSize = m_PacketSize;
                        
                        Array.Copy(m_ReadDataBuffer, typeSkip, sockData.m_PacketData, 0, m_PacketSize);
                        
                        {
                            // 패킷에 저장된 size를 빼야함
                            uint Left_CopytoSize = (uint)(curReadBuffsize - ( m_PacketSize + typeSkip));  
                            
                            if (Left_CopytoSize > 0)
                            {
                                // 이렇게 바꿔서 copy 하던지 새로운 버퍼에 담아야해
                                m_ReadDataBuffer.CopyTo(CopyTemp, 0);
                                Array.Copy(CopyTemp, m_PacketSize + typeSkip, m_ReadDataBuffer, 0, Left_CopytoSize);
                            }

                            curReadBuffsize = (int)Left_CopytoSize;
                        }                
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        catch(System.Exception e)
        {
            CnEvent fevt = new CnEvent(18, 0);
			CnEvent.SendEvent(fevt, new object[] { eManager.Frame});
			GameObject obj = (GameObject)fevt[0];

            csSocketManager.bConnetOut = true;

			cnSystemMessageManager.SendSystemMessageBox(obj, 216, "", "", null);
        }        
    }

    /// <summary>
    /// Thread-loop variant of Update. It polls every millisecond while m_bLoop is true, extracts at
    /// most one frame per pass into a freshly allocated csSocketData and enqueues it on
    /// m_PacketQueue.
    /// </summary>
    protected void ReadPacket()
    {
        UInt32 m_PacketSize = 0;
        int readPos = 0;
        
        NetworkStream networkStream = GetStream();
        Byte[] ReadBuffer = new Byte[packetBuffSize];

        while (m_bLoop)
        {
            if (networkStream.CanRead)
            {
                // 읽을 데이타가 존재하지 않으면 끝낸다.
                // 소켓 데이타가 계속 들어오는 한 끝나지 않는다.
                while (networkStream.DataAvailable && packetBuffSize + readPos < readDataBuffSize)
                {
                    // 한번 읽을 때 마다 4096바이트 만큼 읽음
                    int receveSize = networkStream.Read(ReadBuffer, 0, packetBuffSize);
                    if (receveSize > 0)
                    {
                        // 가져온 버퍼를 최종 버퍼에 복사
                        System.Array.Copy(ReadBuffer, 0, m_ReadDataBuffer, readPos, receveSize);
                        readPos += receveSize;
                    }
                }

                // 패킷 사이즈 4바이트 이상이면
                // 초기 1~4바이트에 한 패킷의 총 길이가 데이타가 저장되기 때문에
                // 먼저 한패킷 길이 만큼 데이타가 들어 왔는지 확인한다.
                if (readPos >= 4)
                {
                    m_PacketSize = BitConverter.ToUInt32(m_ReadDataBuffer, 0);
                }

                // 최종 읽은 데이타가 패킷 길이 보다 적으면
                // 아직 패킷(한 패킷)이 다 안들어온 상태이기 때문에
                // 계속 읽어 들인다.
                // typeSkip --> 패킷 타입 및 사이즈가 저장된 데이타 4(byte)를 무시할 수 있다.
                // typeSkip ( 패킷타입이 들어있는 4바이트 부분 ) 무시 
                // ★패킷에 저장된 size 값은 typeSkip 을 제외 시켰기 때문에 total size 는 다름 //
                if (readPos >= m_PacketSize + typeSkip)
                {
                    csSocketData sockData = new csSocketData();
                    sockData.m_iPacketSize = m_PacketSize;
                    sockData.m_PacketData = new byte[m_PacketSize];
                    Array.Copy(m_ReadDataBuffer, typeSkip, sockData.m_PacketData, 0, m_PacketSize); // 앞에서 4byte는 size 정보 이기 때문에 copy 안함

                    uint Left_CopytoSize = (uint)(readPos - (m_PacketSize + typeSkip));

                    Thread.BeginCriticalRegion();
					m_PacketQueue.Enqueue(sockData);
					Thread.EndCriticalRegion();

                    // 남은 데이터 패킷 사이즈를 앞쪽으로 이동
                    if (Left_CopytoSize > 0)
                    {
                        // 이렇게 바꿔서 copy 하던지 새로운 버퍼에 담아야해
                        m_ReadDataBuffer.CopyTo(CopyTemp, 0);
                        Array.Copy(CopyTemp, m_PacketSize + typeSkip, m_ReadDataBuffer, 0, Left_CopytoSize);
                    }
                    readPos = (int)Left_CopytoSize;
                }   
            }
            Thread.Sleep(1);       
        }
    }

    public void Start()
    {
    }
}


//-----------------------------------------------------------------------------
public class csSocketData
{
    static public uint packSize = 0;

    public UInt32 m_iPacketSize;
    /// <summary>
    /// Holds the 4-byte packet type followed by struct data. m_iPacketSize counts both the type and
    /// the data.
    /// </summary>
    public Byte[] m_PacketData = new Byte[1024 * 8];

	protected readonly int typeSkip = 4;

    /// <summary>
    /// One unmanaged 8 KB block shared by every csSocketData, used as the staging area for struct
    /// marshaling.
    /// </summary>
    protected static IntPtr m_pBuff = Marshal.AllocHGlobal(1024 * 8);    	// 임시 스트럭쳐 행렬의 길이

    //-----------------------------------------------------------------------------
    public csSocketData()
    {
        m_iPacketSize = 0;
    }
    //-----------------------------------------------------------------------------

    /*
		바이트 배열을 구조체로 포팅 시킴.
			패킷의 크기, 패킷의 헤더로 부터 offset값을 받음.
    */
    public T GetStructT<T>(int offset) where T : struct
    {
        int structSize = Marshal.SizeOf(typeof(T));

        // 패킷에 저장된 size 에는 packettype에 따는 typeskip이 포함되지 않았기 때문에 typeskip을 뺌
        if ((UInt32)(m_iPacketSize - offset - typeSkip) < structSize)
        {
            throw new System.Exception();
        }

        // m_ReadDataBuffer에 저장된 기본 4바이트가 typeskip이기 때문에 패킷타입에 안붙은 녀석을 제거
        Marshal.Copy(m_PacketData, offset + typeSkip, m_pBuff, structSize);
        return (T)Marshal.PtrToStructure(m_pBuff, typeof(T));
    }

    public UInt32 GetPacketSize()
	{
		return m_iPacketSize;
	}

	/// <summary>
	/// The type is the first four bytes of m_PacketData, the place where InitPacket writes it.
	/// </summary>
	public UInt32 GetPacketType()
	{
		return BitConverter.ToUInt32(m_PacketData, 0);
	}

	public void InitPacket(int packetSize, uint packetType)
	{
		InitPacket(packetSize, (int)packetType);
	}

	/// <summary>
	/// Converts through UInt32, so an enum with a negative value throws an OverflowException.
	/// </summary>
	public void InitPacket(int packetSize, Enum packetType)
	{
		InitPacket(packetSize, (int)Convert.ToUInt32(packetType));
	}

	/// <summary>
	/// packetSize is the size of the struct data, and the stored size adds 4 for the type, so 16
	/// becomes 20. A negative size is logged and leaves the packet unchanged.
	/// </summary>
	public void InitPacket(int packetSize, int packetType)
	{
		if (packetSize < 0)
		{ 
            Logger.Log("packet size err : ");
			return;
		}

        m_iPacketSize = (UInt32)(packetSize + typeSkip); // 4 : 패킷타입 사이즈를 위해서

        Buffer.BlockCopy(BitConverter.GetBytes(packetType), 0, m_PacketData, 0, typeSkip);
	}

    public void SetStruct(object o, int offset)
    {
        if (m_PacketData != null)
        {
            int structSize = Marshal.SizeOf(o.GetType());
            if (structSize > 0)
            {
                if ((UInt32)(m_iPacketSize - offset - typeSkip) < structSize)
                {
                    throw new System.Exception();
                }
                // The struct is marshaled into the shared block and then copied into m_PacketData
                // just after the type bytes.
                Marshal.StructureToPtr(o, m_pBuff, true);
                Marshal.Copy(m_pBuff, m_PacketData, offset + typeSkip, structSize);
            }
        }
    }

    public void SetStruct(object o)
    {
        SetStruct(o, 0);
    }

    public T GetStructT<T>() where T : struct
    {
        return GetStructT<T>(0);
    }

    /// <summary>
    /// Writes the objects back to back after the type: a 4-byte and an 8-byte struct land at
    /// offsets 0 and 4. InitPacket must first set a size that covers their total, or SetStruct
    /// throws.
    /// </summary>
    public void SetStructParam(params object[] o)
    {
        int offset = 0;
        for (int i = 0; i < o.Length; i++)
        {
            SetStruct(o[i], offset);
            offset += Marshal.SizeOf(o[i].GetType());
        }
    }
}

//-----------------------------------------------------------------------------
public class csSocketManager
{
    protected static string strDefaultKey = "KEY_HERE";// 일반 서버... 로그인 서버는 key가 따로 없습니다.
    /// <summary>
    /// Built in the static constructor from the first 8 ANSI bytes of strDefaultKey, read as a
    /// ulong. Connect restores EKey to this value.
    /// </summary>
    protected static ulong DefaultKey = 0;
    protected static UInt32 DefaultERSize = 8;
    protected static UInt32 Size_Xor_Encrypt_Key_64bit = 8;
	/// <summary>
	/// Used by every Encrypt_Data call, and by Decrypt_Data when bGameSvn is false.
	/// </summary>
	public static ulong EKey = 0;	// Encrypt Key

	public static ulong FEKey = 0; // Force Encrypt Key

    protected static csSocket m_Socket = null;

    public static Queue m_PacketQueue = new Queue();
    /// <summary>
    /// Set by the most recent Encrypt_Data from the first four plain payload bytes and read by
    /// Decrypt_Data, so decryption follows the last sent packet.
    /// </summary>
    protected static bool bGameSvn = false;
	public static bool bConnetOut = false;

	/// <summary>
	/// Ring of receive entries. GetSocketData writes at iCurSocketPos and GetPacket reads at
	/// iReadSocketPos. iVirtualCurSocketPos counts writes relative to the read side's wrap, so
	/// unread data exists while iReadSocketPos is below it.
	/// </summary>
	protected static csSocketData[] m_arrSocketData = new csSocketData[100];
	protected static int iMaxSocketSize = 100;

	protected static int iCurSocketPos = 0;
	protected static int iReadSocketPos = 0;
	protected static int iVirtualCurSocketPos = 0;

    /// <summary>
    /// Copies the key string's ANSI bytes through unmanaged memory to read them back as a ulong,
    /// then fills the pool with 100 empty entries.
    /// </summary>
    static csSocketManager()
    {
        byte[] temp = new byte[8]; //Size_Xor_Encrypt_Key_64bit
       
        Marshal.Copy( Marshal.StringToCoTaskMemAnsi(strDefaultKey), temp, 0, (int)Size_Xor_Encrypt_Key_64bit);
        IntPtr PtrData = Marshal.AllocHGlobal((int)Size_Xor_Encrypt_Key_64bit);
        Marshal.Copy(temp, 0, PtrData, (int)Size_Xor_Encrypt_Key_64bit);
        DefaultKey = (ulong)Marshal.PtrToStructure(PtrData, typeof(ulong));
        EKey = DefaultKey;

		for (int i = 0; i < iMaxSocketSize; i++)
		{
			m_arrSocketData[i] = new csSocketData();
		}
	}

    public static void Create()
    {
        if (m_Socket != null)
            m_Socket.Close();

        m_Socket = new csSocket();
    }

    /// <summary>
    /// Blocking connect that clears bConnetOut and resets EKey. A malformed address or a failed
    /// connection throws an exception rather than returning false.
    /// </summary>
    public static bool Connect(string szIPAddress, int port)
    {
        Create();
		bConnetOut = false;

        IPEndPoint IPEnd_Server = new IPEndPoint(IPAddress.Parse(szIPAddress), port);

        // 연결 요청
        m_Socket.Connect(IPEnd_Server);

        // key defaultKey Set
        EKey = DefaultKey;
        Debug.Log("key defaultKey Set");
        return true;
    }

    public static bool Disconnect()
    {
        if (m_Socket != null)
            m_Socket.Close();

		bConnetOut = true;        
        return true;
    }

    /// <summary>
    /// socType is not used; m_Socket must already exist from Create or Connect.
    /// </summary>
    public static void Shutdown(int socType)
    {
        m_Socket.GetStream().Close();
        m_Socket.Close();
    }

    public static void Send(csSocketData p)
    {
        // 연겨된 상태
        if (m_Socket != null && bConnetOut == false)
            m_Socket.Send(p);
		else
			Debug.Log("Send skip" );
    }

    public static csSocketData Read()
    {
        return m_Socket.Read();
    }

    /// <summary>
    /// Each call moves newly received bytes into the packet pool; nothing is received between
    /// calls.
    /// </summary>
    public static void Update()
    {
        if (m_Socket != null)
        {
            m_Socket.Update();
        }
    }

    //Encrypt
    public static ulong Get_DefaultKey()
    {
        return DefaultKey;
    }

    /// <summary>
    /// Multiplies DefaultKey by uiTime and by iv1+1 and iv2+1, wrapping modulo 2^64. With iv1 0 and
    /// iv2 1 the result is DefaultKey × uiTime × 2.
    /// </summary>
    public static ulong Creat_64Bit_Key(ulong uiTime, int iv1, int iv2)
    {
        ulong key1 = (ulong)(iv1 + 1);
        ulong key2 = (ulong)(iv2 + 1);
        Debug.Log("Create 64bit key");
        ulong key = (DefaultKey) * (uiTime * key1 * key2);
        Debug.Log("End");
        return key;

    }
    /// <summary>
    /// XORs size bytes with EKey, then swaps bytes inside ERSize-byte blocks. With DefaultERSize 8,
    /// ERSize is size % 5 * 2 + 8, so a 23-byte payload uses 14-byte blocks.
    /// </summary>
    public static int Encrypt_Data(byte[] data, int size)
    {
        // bGameSvn is taken from the plain first four bytes, compared against a fixed threshold,
        // before anything is encrypted.
        UInt32 version = BitConverter.ToUInt32(data, 0);
        if (version < 318767104)
        {
            bGameSvn = false;
        }
        else
        {
            bGameSvn = true;
        }
        int ERSize = ((size % (int)(DefaultERSize / 2 + 1)) * 2) + (int)DefaultERSize;

        int change = Encrypt_xor_64bit(EKey, data, size);
        int change_size = Encrypt_byte_change_A(ERSize, data, change);
        return change_size;
    }

    /// <summary>
    /// Byte i is XORed with key byte i &amp; 7, so the key repeats every 8 bytes and a second pass
    /// with the same key restores the data.
    /// </summary>
    private static int Encrypt_xor_64bit(ulong key, byte[] data, int size)
    {
        byte[] key_byte = new byte[8];
        key_byte = BitConverter.GetBytes(key);
        for (int i = 0; i < size; i++)
        {
            data[i] ^= key_byte[i & (int)(Size_Xor_Encrypt_Key_64bit - 1)];
        }
        return size;
    }

    /// <summary>
    /// In each whole block, the byte t places from the start is swapped with the byte t places from
    /// the end; t grows per block and wraps to 0 after ERSize/2. With ERSize 14 and size 30, block
    /// 0 swaps 0↔13, block 1 swaps 15↔26, and bytes 28–29 are untouched. Running it again with the
    /// same ERSize and size undoes it.
    /// </summary>
    private static int Encrypt_byte_change_A(int ERSize, byte[] data, int size)
    {
        int e = 0;
        int t = 0;
        while ((e + ERSize) <= size)
        {
            int f = e + t;
            int b = (e + ERSize - 1) - t;
            byte temp = data[f];
            data[f] = data[b];
            data[b] = temp;
            e += ERSize;
            t++;
            if (t > ERSize / 2)
                t = 0;
        }
        // a works out to size - e, so the result is always size; in the example above e is 28, a
        // is 2 and the method returns 30.
        int a = ERSize - (e + ERSize - size);
        int change_size = e + a;
        return change_size;
    }

    /// <summary>
    /// Reverses Encrypt_Data in the opposite order: it undoes the swaps first, then XORs with FEKey
    /// or EKey depending on bGameSvn. ERSize is derived from size exactly as in encryption, so size
    /// must be the encrypted length.
    /// </summary>
    public static int Decrypt_Data(byte[] data, int size)
    {
        int ERSize = ((size % (int)(DefaultERSize / 2 + 1)) * 2) + (int)DefaultERSize;

        int change_size = Encrypt_byte_change_A(ERSize, data, size);
        if (bGameSvn == true)
        {
            change_size = Encrypt_xor_64bit(FEKey, data, change_size);	// ms_uiFEKey
        }
        else
        {
            change_size = Encrypt_xor_64bit(EKey, data, change_size);
        }
        
        UInt32 version = BitConverter.ToUInt32(data, 0);

        return change_size;
    }

	/// <summary>
	/// Returns the next filled entry, or null when the reader has caught up. After 3 GetSocketData
	/// calls and 1 GetPacket call, read 1 is below virtual 3, so entry 1 comes back. On wrap both
	/// counters drop by the pool size, which keeps their difference.
	/// </summary>
	public static csSocketData GetPacket()
	{
		csSocketData data = null;

		// 최소 리턴 보장
		if (iReadSocketPos < (iVirtualCurSocketPos))
		{
			data = m_arrSocketData[iReadSocketPos++];
		}
		
		if (iReadSocketPos >= iMaxSocketSize)
		{
			iReadSocketPos -= iMaxSocketSize;
			iVirtualCurSocketPos -= iMaxSocketSize;
		}

		return data; // null인지 아닌지는 상위에서 판단함...
	}
    
	// 오버 플로우를 계속해서 확인하면서 socket packet pool을 돌림
	// 최대치보다 더 크게 되면 처음으로 돌아감 
	// 초기 100, 오버플로우 시 두 배로 증가
	public static csSocketData GetSocketData()
	{
		// Hands out the entry at the write index and advances. If the wrapped write index meets
		// the read index, the pool doubles.
		csSocketData data = m_arrSocketData[iCurSocketPos++];
		++iVirtualCurSocketPos;

		if (iCurSocketPos >= iMaxSocketSize)
		{
			iCurSocketPos -= iMaxSocketSize;
		}

		if (iCurSocketPos == iReadSocketPos)
		{
			// realloc expand
			iMaxSocketSize += iMaxSocketSize;
			csSocketData[] _tempLop = new csSocketData[iMaxSocketSize];
			Debug.Log("new socket data iReadSocket pos " + iReadSocketPos+ " iCurSocketPos " + iCurSocketPos + " iMaxSocketSize " + iMaxSocketSize);
			for (int i = 0; i < iMaxSocketSize; i++)
			{
				if (i < iCurSocketPos)
				{
					_tempLop[i + (iMaxSocketSize / 2)] = m_arrSocketData[i];

					_tempLop[i] = new csSocketData();
				}
				else if (i >= iReadSocketPos && i < (iMaxSocketSize / 2))
				{
					_tempLop[i] = m_arrSocketData[i];
				}
				else
				{
					if (_tempLop[i] == null)
						_tempLop[i] = new csSocketData();
				}
			}

			iCurSocketPos += (iMaxSocketSize / 2);
			m_arrSocketData = _tempLop;
		}

		return data;
	}
}
