/// <summary>
/// Network functions: 0 connect, 2 send a packet.
/// </summary>
public static class CnCharacterCreationService
{
	public enum FuncType
	{
		CreateConnect = 0,
		NetworkConnect = 2,
	}
}
