/// <summary>
/// TableContainer functions: GetTable (table in 0) and GetTableData (table, sub-table, row in 0 to
/// 2); a name string is a row of a sub-table.
/// </summary>
public class TableDataManagerElement
{
	public enum ElementType
	{
		GetTable = 0,
		GetTableData = 1,
		GetStringNameFromTable = 1,
	}
}
