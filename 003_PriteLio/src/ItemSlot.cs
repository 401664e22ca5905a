/// <summary>
/// Equip slots of a creation look (iEquipSlot): 1 shirt, 2 pants, 3 shoes.
/// </summary>
public enum ItemSlot
{
	EQUIP_UBODY = 1,
	EQUIP_LBODY = 2,
	EQUIP_FOOT = 3,
}
