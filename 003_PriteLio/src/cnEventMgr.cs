/// <summary>
/// The popups' names for native event numbers: item data is the table manager (1) answering a
/// whole table or one row, UI data is the current mode's handler in the game frame (2, 3), where
/// the enchant mode answers whether an item is staged and which crystals it takes.
/// </summary>
public static class cnEventMgr
{
	public enum eEventType
	{
		eItemData = 1,
		eUIData = 2
	}

	public enum eEventGroup
	{
		eItemData_Group_Output = TableContainer.FuncType.GetTable,
		eItemData_Group_Get = TableContainer.FuncType.GetTableData,
		eUIData_Group_Output = 3
	}

	public enum eEventItem
	{
		eItemData_Chest = TableContainer.TableObject.ChestItemTable,
		eItemData_General = TableContainer.TableObject.GeneralItemTable,
		eItemData_UI_Enchant_ItemID = cnEnchantMode.FuncType.GetWpnRawInfo,
		eItemData_UI_Enchant_ItemID1 = cnEnchantMode.FuncType.GetArmorRawInfo,
		eItemData_UI = cnEnchantMode.FuncType.GetEnchantItemAttached
	}
}
