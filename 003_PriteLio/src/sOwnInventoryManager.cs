/// <summary>
/// UserContainer (manager 5) function ReceiveSlot (16), whose slot function GetEntityArray (1)
/// answers the inventory's slots (place 1, row 0) in value 0.
/// </summary>
public class sOwnInventoryManager
{
	public enum sFuncType
	{
		OwnInventory = 5,
	}

	public enum FuncType
	{
		OwnInven = 16,
	}

	public enum OwnInvenFuncType
	{
		OwnInvenCondition = 1,
	}

	public enum OwnInvenType
	{
		Inventory = 1,
	}

	public enum OwnInvenCondition
	{
		DATA = 0,
	}
}
