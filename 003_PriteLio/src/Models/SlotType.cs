namespace Models
{
	/// <summary>PlayerInventoryItem.iSlotType by the bound-item check's names: worn 0, bag 1.</summary>
	public enum SlotType
	{
		EQUIPMENT = 0,
		INVENTORY = 1
	}
}
