/// <summary>
/// Manager and function numbers of the CnEvent routing by the attack code's names: the table
/// manager's whole-table answer, the network manager's send, the user container's slot store
/// (its element function picks the entity lookup), the game frame's mode switch and the bullet
/// container's particle preload for the equipped weapon's bullets.
/// </summary>
public static class GameSystem
{
	public const int SYSTEM_TABLE = 1;
	public const int SYSTEM_TABLE_GET = (int)TableContainer.FuncType.GetTable;
	public const int CONNECT_EVENT = 3;
	public const int CONNECT_EVENT_SEND_SOCKET = (int)cnNetworkManager.FuncType.SendPacket;
	public const int INVENTORY_EVENT = 5;
	public const int INVENTORY_EVENT_GET_SLOT = (int)UserContainer.FuncType.ReceiveSlot;
	public const int GUI_CONTROLLER = 2;
	public const int GUI_CONTROLLER_SHOWSHOP = 0;
	public const int LOCAL_AVATAR_EVENT = 8;
	public const int LOCAL_AVATAR_EVENT_SETEQUIPEFFECT = (int)BulletContainer.FuncType.LoadBulletParticle;
}
