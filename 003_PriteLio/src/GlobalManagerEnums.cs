/// <summary>GlobalManager slots by the names the chat uses.</summary>
public static class GlobalManagerEnums
{
	public const int GROUP_MANAGER = 13;
	public const int BUDDY_SYSTEM = 14;
}
