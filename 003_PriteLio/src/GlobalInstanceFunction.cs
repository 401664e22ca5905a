/// <summary>
/// Event addresses (manager id, function number) for CnEvent: manager 3 is the network manager,
/// whose function 2 sends a packet; manager 2 is the game frame, whose function 16 shows a
/// first-use hint.
/// </summary>
public static class GlobalInstanceFunction
{
	public const int DEFINE_MANAGER_COMMUNICATION = 3;
	public const int Func_Com_SendPacket = 2;

	public enum eManagerType
	{
		GAME = 2,
	}

	public enum eGameCommand
	{
		eGC_FirstUseMsg = 16,
	}
}
