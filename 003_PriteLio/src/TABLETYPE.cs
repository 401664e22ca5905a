/// <summary>Item table objects (TableContainer) by the attack code's names; the backup weapon is a weapon row.</summary>
public enum TABLETYPE
{
	ITEM_WEAPON_TABLE = TableContainer.TableObject.WeaponItemTable,
	ITEM_ARMS_TABLE = TableContainer.TableObject.ShirtsItemTable,
	ITEM_LEGS_TABLE = TableContainer.TableObject.PantsItemTable,
	ITEM_FOOT_TABLE = TableContainer.TableObject.ShoesItemTable,
	ITEM_HEAD_TABLE = TableContainer.TableObject.HatItemTable,
	ITEM_BACK_TABLE = TableContainer.TableObject.BackItemTable,
	ITEM_CHEST_TABLE = TableContainer.TableObject.ChestItemTable,
	ITEM_SUBWEAPON_TABLE = TableContainer.TableObject.WeaponItemTable
}
