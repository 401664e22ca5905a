/// <summary>The name-string sub-table of a table (TableContainer.GetTableData's second argument).</summary>
public enum ENPCDataTableType
{
	eString = 1,
}
