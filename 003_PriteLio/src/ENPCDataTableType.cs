/// <summary>The name-string sub-table (TableContainer.GetTableData's second argument) of the table NpcIconMode reads mission names from, the mission table.</summary>
public enum ENPCDataTableType
{
	eString = (int)MissionTableScript.Type.String,
}
