/// <summary>TableContainer functions GetTable and GetTableData.</summary>
public enum TableScriptInterface
{
	GetTableScript = 0,
	GetTableElement = 1,
}
