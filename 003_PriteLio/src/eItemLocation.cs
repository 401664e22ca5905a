/// <summary>
/// Item locations (eIL) as the packets and the slot functions number them: 1 the inventory (the bag
/// of equipment and general items, which the NPC ring, the warp and the revival item name
/// eIL_EQUIP), 2 the quest items. A warp takes its items from the inventory.
/// </summary>
public enum eItemLocation
{
	eIL_EQUIP = 1,
	eIL_Inven = 1,
	eIL_TASK = 2,
	eIL_WARP = 1,
}
