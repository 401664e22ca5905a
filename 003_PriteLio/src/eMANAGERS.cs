/// <summary>GlobalManager slots by the vendor panel's names: the inventory manager is slot 11.</summary>
public static class eMANAGERS
{
	public const int Inventory = 11;
}
