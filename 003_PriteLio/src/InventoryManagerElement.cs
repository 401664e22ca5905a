/// <summary>
/// Inventory checks the NPC dialog asks for (ManagerType.Inventory, the UserContainer): whether the
/// bag or the quest items hold an item (its slot, or -1) and how many bag slots are free.
/// </summary>
public class InventoryManagerElement
{
	public enum ElementType
	{
		CheckItem = UserContainer.FuncType.SearchItem,
		CheckInvenSpace = UserContainer.FuncType.GetEmptySlotNums,
	}
}
