/// <summary>Manager slots by the enchant window's names: the inventory is slot 11.</summary>
public static class ManagerList
{
	public const int INVENTORY_MANAGER = 11;
}
