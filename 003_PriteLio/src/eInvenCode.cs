/// <summary>The inventory row asked for (UserSlot.GetEntityArray's second value).</summary>
public enum eInvenCode
{
	ICN_INVENTORY = 0,
}
