/// <summary>Table objects by the old inspect panel's names: the nano table.</summary>
public enum eDataTable
{
	eDataTable_Nano = TableContainer.TableObject.NanoTable
}
