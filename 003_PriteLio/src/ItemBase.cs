/// <summary>Item types by InventoryManagerScript.sItemType.</summary>
public class ItemBase
{
	public enum ITEMTYPE
	{
		QUEST = (int)InventoryManagerScript.sItemType.eItemType_Quest,
	}
}
