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

	/// <summary>
	/// The mail window's mode as the equip popup reads it (EmailMode's GetEmailMode): 0 the new
	/// mail form, where an attached item can be taken off; 1 the player's mail list, where an
	/// attached item can be accepted.
	/// </summary>
	public enum nFull
	{
		UNATTACH = 0,
		ACCEPT = 1
	}

	/// <summary>The user container's slot-store functions by the gum popup's names: one slot's entity, the first empty slot.</summary>
	public enum eInventoryCMD
	{
		INVEN_LIST_GET = UserSlot.FuncType.GetEntity,
		INVEN_MAIL_TARGET_GET = UserSlot.FuncType.GetEmptySlot
	}
}
