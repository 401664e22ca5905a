public partial class PopupControll
{
	/// <summary>
	/// The popup kinds by the names the equip popup uses, the same numbers as ePopupType;
	/// EPOPUP_EQUIP is the equip window's mode (GUIMode.eGui_Equip) that SecondPopup takes.
	/// </summary>
	public enum sPopupType
	{
		EPOPUP_EQUIP = GUIMode.eGui_Equip,
		EPOPUP_INVENTORY = ePopupType.eEquip,
		EPOPUP_TERSTORE = ePopupType.eBank,
		EPOPUP_INVENTORY_TRADE_MG = ePopupType.eTrade,
		EPOPUP_SHOP = ePopupType.eVendor,
		EPOPUP_BUYBACK = ePopupType.eReVendor,
		EPOPUP_TERMMAIL = ePopupType.eEmail,
		EPOPUP_ADDON = ePopupType.eStore,
		EPOPUP_COSTUME = ePopupType.eCombi,
		EPOPUP_ENCHANT = ePopupType.eEnchant,
		EPOPUP_ENCHANTCOMBIBUT = ePopupType.eEnchantPreview,
		EPOPUP_BREAK = ePopupType.eDismantle
	}
}
