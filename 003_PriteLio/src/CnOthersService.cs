/// <summary>
/// World data functions: 6 resets the music.
/// </summary>
public static class CnOthersService
{
	public enum FuncType
	{
		InFrame = 6,
	}
}
