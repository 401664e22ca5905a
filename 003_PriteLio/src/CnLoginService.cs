/// <summary>
/// Login functions as the name creation mode calls them: the game frame's SendToMode (4),
/// SetSerialKey (7) and GetId (9), the network's disconnect (1); Type picks the mode's element
/// function that answers the shard number (login 10, server selection 2).
/// </summary>
public static class CnLoginService
{
	public enum FuncType
	{
		TryCount = 1,
		ShardId = 4,
		InputSerialKey = 7,
		ValueOfId = 9,
	}

	public enum Type
	{
		ENTER = 2,
		NEWUSER = 10,
	}
}
