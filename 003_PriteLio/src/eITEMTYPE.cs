/// <summary>Item types (InventoryManagerScript.sItemType numbers) by the item info's names.</summary>
public enum eITEMTYPE
{
	DTYPE_WEAPON = 0,
	DTYPE_BODY = 1,
	DTYPE_LEG = 2,
	DTYPE_SHOES = 3,
	DTYPE_HAT = 4,
	DTYPE_GLASS = 5,
	DTYPE_BACK = 6,
	DTYPE_GENERALITEM = 7,
	DTYPE_CHESTITEMTABLE = 9,
	DTYPE_CAR = 10
}
