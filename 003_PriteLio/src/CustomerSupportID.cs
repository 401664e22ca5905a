/// <summary>System message rows for a buddy request to a player already listed.</summary>
public enum CustomerSupportID
{
	CS_BUDDY_EXIST = 144,
	CS_BUDDY_BLOCKED = 145,
}
