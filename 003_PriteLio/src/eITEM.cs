/// <summary>OCSlotEntity item types: consumables are general items.</summary>
public enum eITEM
{
	CONSUMABLE = (int)InventoryManagerScript.sItemType.eItemType_General,
}
