/// <summary>TableContainer tables the enchant mode reads: the enchant table, the general items, and the item tables by slot.</summary>
public enum cnTableIndex
{
	ENCHANT = TableContainer.TableObject.EnchantTable,
	ITEM_GENERAL = TableContainer.TableObject.GeneralItemTable,
	ITEM_HAND = TableContainer.TableObject.WeaponItemTable,
	ITEM_UPPERBODY = TableContainer.TableObject.ShirtsItemTable,
	ITEM_LOWERBODY = TableContainer.TableObject.PantsItemTable,
	ITEM_FOOT = TableContainer.TableObject.ShoesItemTable,
}
