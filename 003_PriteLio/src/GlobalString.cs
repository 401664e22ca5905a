/// <summary>GlobalManager slots by the bank panel's names: the inventory manager is slot 11.</summary>
public static class GlobalString
{
	public const int Manager_Inventory = 11;
}
