/// <summary>
/// What an item popup does, numbered by the window it was opened from (GUIMode + 1: equip 1, bank
/// 2, trade 3, vendor 4, mail 5, stall 7, combination 8, enchant 9, preview 10, dismantle 12), as
/// TuringPopup tests them; the rest follow. Some popups use two names for one kind.
/// </summary>
public enum ePopupType
{
	eEquip = 1,
	eBank = 2,
	eTrade = 3,
	eVendor = 4,
	eEmail = 5,
	eStore = 7,
	eCombi = 8,
	eEnchant = 9,
	eEnchantPreview = 10,
	eDismantle = 12,
	eEquipInInven = 13,
	eBankDepo,
	eReVendor,
	eMail,
	eDelete,
	eStoug = eTrade,
	eExchange = eVendor,
	eFarmRetreive = eEmail,
	eStroe = eStore
}
