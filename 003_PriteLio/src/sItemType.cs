/// <summary>The enchant window's slots (PlayerInventoryItem.iSlotType) by its names, numbered as the inventory's enchant slots.</summary>
public static class sItemType
{
	public const int ENCHANTMENT = (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant;
	public const int ENCHANTMENT_WPN_MATERIAL = (int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw;
	public const int ENCHANTMENT_ARMOR_MATERIAL = (int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw;
	public const int ENCHANTMENT_BOOSTER1 = (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1;
	public const int ENCHANTMENT_BOOSTER2 = (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2;
}
