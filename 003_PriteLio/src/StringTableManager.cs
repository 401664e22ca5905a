/// <summary>
/// Table numbers for the table lookup event (manager 1, function 1).
/// </summary>
public static class StringTableManager
{
	public enum TableTypes
	{
		eTable_CreationItem = (int)TableContainer.TableObject.CreationItemTable,
	}
}
