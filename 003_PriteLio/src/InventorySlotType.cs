/// <summary>Item types (InventoryManagerScript.sItemType) of the race rewards' icons.</summary>
public enum InventorySlotType
{
	FOOT = (int)InventoryManagerScript.sItemType.eItemType_Foot,
	REAR = (int)InventoryManagerScript.sItemType.eItemType_Back,
}
