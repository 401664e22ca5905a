/// <summary>Tables by the gum popup's names, numbered as the table manager holds them.</summary>
public static class Tables
{
	public enum Tables_Number
	{
		Table_NanoTable = TableContainer.TableObject.NanoTable,
		Table_GeneralItemTable = TableContainer.TableObject.GeneralItemTable,
		Table_ChestItemTable = TableContainer.TableObject.ChestItemTable,
	}

	/// <summary>The general item table's sub-tables: the item rows.</summary>
	public static class General_Item
	{
		public enum Type
		{
			NORMAL_ITEM = GeneralItemTableScript.Type.Data,
		}
	}
}
