/// <summary>The PC stuff panel's tabs (ActiveInventoryTab) by the equip panel's names: 0 the item tab, where the quick slots' items are.</summary>
public enum PC_INVENTORY_INDEX
{
	eCash = 0,
}
