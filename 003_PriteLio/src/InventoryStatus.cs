/// <summary>
/// PlayerInventoryItem.iSlotType by the chest popup's names: bag 1, cash item 2, another player's
/// stall 9, own stall listing 18, combination look/stat 19/20.
/// </summary>
public enum InventoryStatus
{
	Inven = 1,
	StorePack = 2,
	Market = 9,
	Stash = 18,
	Unknown1 = 19,
	Unknown2 = 20
}
