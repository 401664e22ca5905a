/// <summary>
/// TableContainer (manager 1): Server is GetTable (the table in value 0, answered in the same
/// slot), Client is GetTableData (table, sub-table, row).
/// </summary>
public class sTableDataManager
{
	public enum sFuncType
	{
		TableData = 1,
	}

	public enum FuncType
	{
		Server = 0,
		Client = 1,
	}

	public enum myPacket
	{
		table = 0,
	}
}
