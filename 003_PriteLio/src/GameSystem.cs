/// <summary>
/// Manager and function numbers of the CnEvent routing by the attack code's names: the table
/// manager's whole-table answer, the network manager's send, and the game frame's mode switch.
/// </summary>
public static class GameSystem
{
	public const int SYSTEM_TABLE = 1;
	public const int SYSTEM_TABLE_GET = (int)TableContainer.FuncType.GetTable;
	public const int CONNECT_EVENT = 3;
	public const int CONNECT_EVENT_SEND_SOCKET = (int)cnNetworkManager.FuncType.SendPacket;
	public const int GUI_CONTROLLER = 2;
	public const int GUI_CONTROLLER_SHOWSHOP = 0;
}
