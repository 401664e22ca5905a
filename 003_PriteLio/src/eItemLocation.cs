/// <summary>
/// Item locations (eIL) as the packets and the slot functions number them: 0 the equipment, 1 the
/// inventory, 2 the quest items. A warp takes its items from the inventory.
/// </summary>
public enum eItemLocation
{
	eIL_EQUIP = 0,
	eIL_Inven = 1,
	eIL_TASK = 2,
	eIL_WARP = 1,
}
