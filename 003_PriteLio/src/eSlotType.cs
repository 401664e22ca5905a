/// <summary>
/// PlayerInventoryItem.iSlotType by the names the popups and the vendor panel use: worn 0, bag 1,
/// bank 3, vendor stock 9, buy-back 12, new mail 15, one's own stall listings as AttachStoreItem
/// files them 17, a stall's listings as Panel_UserStore shows them (one's own open stall, another
/// player's browsed) 18, combination look/stat 19/20, enchant target/crystals/boosters 21..25,
/// dismantle slots from 26.
/// </summary>
public enum eSlotType
{
	eSlotType_Equip = 0,
	eSlotType_Inven = 1,
	eSlotType_Inventory = 1,
	eBag_Slot = 1,
	SLOTS_INVEN = 1,
	eSlotType_Bank = 3,
	eSlotType_Output = 1,
	eStoug_ItemSlot = 8,
	SLOTS_VENDOR_INVEN = 9,
	eNpc_Slot = 9,
	eSlotType_UserStore = 17,
	SLOTS_VENDOR_BACK = 12,
	eSlotType_Re_Vendor = 12,
	eMail_Enter = 15,
	eStore_UpSlot = 17,
	eSlotType_Store = 18,
	eStore_DownSlot = 18,
	eSlotType_Combi = 0,
	eSlotType_Source = 19,
	eSlotType_Catalyst = 20,
	eSlotType_EnchantSource = 21,
	eSlotType_EnchantStone = 22,
	eSlotType_EnchantStrip = 23,
	eSlotType_EnchantHeight = 24,
	eSlotType_EnchantResult = 25,
	eSlotType_BreakSlot = Helpers.DismantleHelper.FIRST_SLOT_TYPE
}
