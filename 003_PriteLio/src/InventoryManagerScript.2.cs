public partial class InventoryManagerScript
{
	/// <summary>Where an item sits (PlayerInventoryItem.iSlotType), by window.</summary>
	public enum sInvenType
	{
		eInvenType_Wearing = 0,
		eInvenType_Inven = 1,
		eInvenType_Bank = 3,
		eInvenType_Trade = 8,
		eInvenType_Trade_Eat = 13,
		eInvenType_TempAddOn = 17,
		eInvenType_CombiCloth = 19,
		eInvenType_ClothEnchant = 20
	}

	/// <summary>The same slot numbers as the enchant window names them.</summary>
	public enum sInvenSlotType
	{
		eSlotType_Equip = 0,
		eSlotType_Bag1 = 1,
		eSlotType_Enchant = 21,
		eSlotType_WpnRaw = 22,
		eSlotType_ArmorRaw = 23,
		eSlotType_EnchantHelp1 = 24,
		eSlotType_EnchantHelp2 = 25
	}

	/// <summary>Items the client itself shows (empty slot placeholders) sit in the worn slots' numbering.</summary>
	public enum sItemBelongType
	{
		eItemBelongType_Client = 0
	}
}
