/// <summary>GlobalManager slots by the equip popup's names: the inventory manager is slot 11.</summary>
public static class cnClientDefine
{
	public enum Managers
	{
		Inventory = 11
	}
}
