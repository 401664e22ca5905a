/// <summary>
/// Item table of a reward item: a grenade is a general item (InventoryManagerScript.sItemType 7).
/// </summary>
public enum eITEM_TYPE
{
	GRENADE = 7,
}
