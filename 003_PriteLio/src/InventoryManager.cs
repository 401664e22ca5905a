/// <summary>
/// The race mode's names: SetItem is UserContainer (5), whose slot function 16/2 puts an item in a
/// slot. The inventory focus has no manager here; SetFocusMove is GameFrame's query of the current
/// mode (2, 2), which changes nothing.
/// </summary>
public class InventoryManager
{
	public enum FuncType
	{
		SetFocusMove = 2,
		SetItem = 5,
	}
}
