/// <summary>Where an item a packet names is (eIL): worn 0, bag 1, mission items 2; 4 when no item is used (a warp without a ticket).</summary>
public enum eItemLocation
{
	eIL_EQUIP = 0,
	eIL_Inven = 1,
	eIL_TASK = 2,
	eIL_WARP = 4
}
