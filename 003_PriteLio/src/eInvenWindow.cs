/// <summary>PlayerInventoryItem.iSlotType of trade items: ours 8, the other player's 13.</summary>
public enum eInvenWindow
{
	eIWT_TRADE = 8,
	eIWT_T_TRADE = 13
}
