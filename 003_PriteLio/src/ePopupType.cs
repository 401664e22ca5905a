/// <summary>
/// What an item popup does, numbered by the window it was opened from: My Stuff 2, stall 7,
/// combination 8, enchant 9, as TuringPopup and UnequipPopup test them; the bank 1 (TuringPopup
/// tells it by its window mode); trade 3, vendor 4, mail 5, preview 10, dismantle 12 (GUIMode + 1);
/// the rest follow. Some popups use two names for one kind: the comparison window opened from My
/// Stuff is My Stuff's in both directions, and the dismantle popup's keypad breaks (eDelete).
/// </summary>
public enum ePopupType
{
	eBank = 1,
	eEquip = 2,
	eTrade = 3,
	eVendor = 4,
	eEmail = 5,
	eStore = 7,
	eCombi = 8,
	eEnchant = 9,
	eEnchantPreview = 10,
	eDismantle = 12,
	eBankDepo = 14,
	eReVendor,
	eMail,
	eEquipInInven = eEquip,
	eDelete = eDismantle,
	eStoug = eTrade,
	eExchange = eVendor,
	eFarmRetreive = eEmail,
	eStroe = eStore
}
