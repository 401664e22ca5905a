/// <summary>The user container's slot stores by the gum popup's names: store 1 is the bag.</summary>
public static class CnInventory
{
	public enum eType
	{
		eInventory_ByteInventory = 1,
	}
}
