/// <summary>
/// Inventory checks the NPC dialog asks for; InventoryManagerScript has no function for them, so
/// they go to the hub (ManagerType.Hub).
/// </summary>
public class InventoryManagerElement
{
	public enum ElementType
	{
		CheckItem = 3,
		CheckInvenSpace = 4,
	}
}
