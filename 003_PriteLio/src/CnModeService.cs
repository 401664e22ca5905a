/// <summary>
/// Game frame functions (0 CreateGameMode, 3 SendToElement), the modes they switch to and the
/// element function the world mode starts with (4, the own player's creation).
/// </summary>
public static class CnModeService
{
	public enum FuncType
	{
		ChangeMode = 0,
		InitMode = 3,
	}

	public enum Mode
	{
		Login = 1,
		Select = 2,
		World = 4,
	}
}
