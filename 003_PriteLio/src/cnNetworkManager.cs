/*
 * Connects the event system to the socket layer. Awake fills a delegate table indexed by FuncType,
 * and ReceiveEvent calls the entry for each event's FuncNumber. Every Update pumps the socket
 * manager and drains all waiting packets, decrypting each one and sending it on through one reused
 * CnEvent. Outgoing packets go to the virtual server component while its flag is on, except the
 * packet that switches that flag.
 */
using UnityEngine;

public class cnNetworkManager : MonoBehaviour
{
    public enum FuncType
    {
        Connect,
        Disconnect,
        SendPacket,
        VServerFlag,
        SetPlayer,
        Max,
    }
    ;

    public static string OwnName = "cnNetworkManager";

    public delegate void ManagerFunc(CnEvent myevent);
    /// <summary>
    /// Sized by Max, so FuncNumber must be below Max. The entries stay null until Awake.
    /// </summary>
    private cnNetworkManager.ManagerFunc[] arrayCallFunc = new cnNetworkManager.ManagerFunc[(int)cnNetworkManager.FuncType.Max];

    cnVirtualServer pVServer = null;

    /// <summary>
    /// One event object carries every received packet, with the packet in argument 0.
    /// </summary>
    CnEvent Event = new CnEvent(2, 5);


    static bool bPlayer = false;
    public static void ReceiveSetPlayer(CnEvent myevent)
    {
        // A static flag, shared by all instances.
        bPlayer = (bool)myevent[0];

        myevent.iReturn = 1;
    }


    public void ReceiveEvent(CnEvent myevent)
    {
        arrayCallFunc[myevent.FuncNumber](myevent);
    }

    void Awake()
    {
        Logger.LogError("cnNetworkManager - Awake");

        pVServer = GetComponent(typeof(cnVirtualServer)) as cnVirtualServer;

        transform.name = OwnName;

        arrayCallFunc[(int)cnNetworkManager.FuncType.Connect] = ReceiveConnect;
        arrayCallFunc[(int)cnNetworkManager.FuncType.Disconnect] = ReceiveDisconnect;
        arrayCallFunc[(int)cnNetworkManager.FuncType.SendPacket] = ReceiveSendPacket;
        arrayCallFunc[(int)cnNetworkManager.FuncType.VServerFlag] = ReceiveVServer;
        arrayCallFunc[(int)cnNetworkManager.FuncType.SetPlayer] = ReceiveSetPlayer;
    }

    void Start()
    {

    }

    public void
    Update()
    {
        csSocketManager.Update();

        csSocketData tmp = csSocketManager.GetPacket();
        int iNum = 0;
        while (tmp != null)
        {
            iNum++;
            Event[0] = tmp;
            // Decrypted after it is placed in the event and before SendEvent dispatches it.
            csSocketManager.Decrypt_Data(tmp.m_PacketData, (int)tmp.m_iPacketSize);
            CnEvent.SendEvent(Event);
            tmp = csSocketManager.GetPacket();
        }
    }

    void ReceiveVServer(CnEvent myevent)
    {
        bool bVflag = (bool)myevent[0];
        if (pVServer != null)
            pVServer.SetVSvrFlag(bVflag);
    }

    public void ReceiveConnect(CnEvent myevent)
    {
        // Returns 0 on success and 1 on failure, unlike ReceiveSetPlayer, which always returns 1.
        if (csSocketManager.Connect((string)myevent[0], (int)myevent[1]))
        {
            Logger.Log("func ReceiveConnect to");
            myevent.iReturn = 0;
        }
        else
        {
            myevent.iReturn = 1;
        }
    }

    public void ReceiveDisconnect(CnEvent myevent)
    {
        if (csSocketManager.Disconnect())
        {
            Logger.Log("func ReceiveDisconnect");
            myevent.iReturn = 0;
            // A successful disconnect also turns virtual server mode off.
            if (pVServer != null)
                pVServer.SetVSvrFlag(false);

        }
        else
        {
            myevent.iReturn = 1;
        }
    }


    public void ReceiveSendPacket(CnEvent myevent)
    {
        csSocketData pData = (csSocketData)myevent[0];

        if (pVServer != null)
        {
            // The VSvrFlag packet always goes to the real socket. Any other packet is handed to
            // the virtual server and never sent.
            if ((pVServer.bVirtualServer == true) && pData.GetPacketType() != (uint)PlayerPacket.ePacketID.VSvrFlag)
            {
                pVServer.ReceivePacket(myevent);
                return;
            }
        }

        csSocketManager.Send(pData);
    }

    void OnApplicationQuit()
    {
        // Closes the socket when the application quits.
        csSocketManager.Disconnect();
        Logger.Log("Disconnecting from Server");
    }
}
