/// <summary>
/// What an item popup does, by the window it was opened from; PopupControll.sPopupType names the
/// same numbers. Some windows' popups use two names for one kind.
/// </summary>
public enum ePopupType
{
	eEquip,
	eEquipInInven,
	eBank,
	eBankDepo,
	eTrade,
	eVendor,
	eReVendor,
	eEmail,
	eMail,
	eStore,
	eCombi,
	eEnchant,
	eEnchantPreview,
	eDismantle,
	eDelete,
	eStoug = eBank,
	eExchange = eVendor,
	eFarmRetreive = eEmail,
	eStroe = eStore
}
