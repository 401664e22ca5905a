/// <summary>cnNetworkManager (manager 3) function SendPacket, the packet in value 0.</summary>
public class sSocketManager
{
	public enum sFuncType
	{
		Send = 3,
	}

	public enum FuncType
	{
		OnePacket = 2,
	}

	public enum myPacket
	{
		Packet = 0,
	}
}
