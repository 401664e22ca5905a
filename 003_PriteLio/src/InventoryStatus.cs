/// <summary>
/// PlayerInventoryItem.iSlotType by the chest popup's names: bag 1, vendor goods 9, one's own listing
/// before the stall opens 17 (unregistered), a stall's listing 18 (bought), combination look/stat 19/20.
/// </summary>
public enum InventoryStatus
{
	Inven = 1,
	StorePack = 9,
	Market = 18,
	Stash = 17,
	Unknown1 = 19,
	Unknown2 = 20
}
