/// <summary>TableContainer function GetTableData (table, sub-table, row).</summary>
public class cnDataManager
{
	public enum FUNC
	{
		ITEM_GET = 1,
	}
}
