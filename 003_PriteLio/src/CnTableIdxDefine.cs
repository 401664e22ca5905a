/// <summary>Item table objects (TableContainer) by the item info's names.</summary>
public enum CnTableIdxDefine
{
	/// <summary>
	/// Each value equals its TableContainer.TableObject counterpart, so these values follow any
	/// renumbering of TableObject.
	/// </summary>
	CN_EQUID_WEAPON_TABLE = TableContainer.TableObject.WeaponItemTable,
	CN_EQUID_BODY_TABLE = TableContainer.TableObject.ShirtsItemTable,
	CN_EQUID_LEG_TABLE = TableContainer.TableObject.PantsItemTable,
	CN_EQUID_SHOES_TABLE = TableContainer.TableObject.ShoesItemTable,
	CN_EQUID_HAT_TABLE = TableContainer.TableObject.HatItemTable,
	CN_EQUID_GLASS_TABLE = TableContainer.TableObject.GlassItemTable,
	CN_EQUID_BACK_TABLE = TableContainer.TableObject.BackItemTable,
	CN_EQUID_CAR_TABLE = TableContainer.TableObject.VehicleItemTable,
	/// <summary>
	/// The general and chest tables are the only entries here without the CN_EQUID prefix, and they
	/// come last.
	/// </summary>
	CN_GENERAL_ITEM_TABLE = TableContainer.TableObject.GeneralItemTable,
	CN_CHEST_ITEM_TABLE = TableContainer.TableObject.ChestItemTable
}
