/// <summary>PlayerInventoryItem.iSlotType by the equip popup's names: bag 1, combination look/stat 19/20, enchant target 21.</summary>
public enum eInvenType
{
	eInvenType_Inven = 1,
	eInvenType_CombiCloth = 19,
	eInvenType_ClothEnchant = 20,
	eInvenType_Enchant = 21
}
