/// <summary>Item types (InventoryManagerScript.sItemType numbers) by the attack code's names.</summary>
public static class ITEM
{
	public const int ITEMTYPE_WEAPON = 0;
	public const int ITEMTYPE_ARMS = 1;
	public const int ITEMTYPE_LEGS = 2;
	public const int ITEMTYPE_FOOT = 3;
	public const int ITEMTYPE_HEAD = 4;
	public const int ITEMTYPE_BACK = 6;
	public const int ITEMTYPE_ETC = 7;
	public const int ITEMTYPE_CHEST = 9;
}
