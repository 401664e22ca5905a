public partial class PopupControll
{
	/// <summary>The popup kinds by the names the equip popup uses; the same numbers as ePopupType.</summary>
	public enum sPopupType
	{
		EPOPUP_EQUIP = ePopupType.eEquip,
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
