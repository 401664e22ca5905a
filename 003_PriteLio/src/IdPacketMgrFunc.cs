/// <summary>
/// cnNetworkManager function SendPacket; MgrToDispatcher is addressed to the hub, since packets
/// already reach GameFrame from cnNetworkManager here.
/// </summary>
public enum IdPacketMgrFunc
{
	Send = 2,
	MgrToDispatcher = 3,
}
