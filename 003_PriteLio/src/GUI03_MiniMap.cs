/// <summary>The user container's name for the game frame's own-avatar setter (GameFrame function 14, SetAvatar).</summary>
public static class GUI03_MiniMap
{
	public enum FuncType
	{
		SetPlayer = 14,
	}
}
