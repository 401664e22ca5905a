/// <summary>The general item table.</summary>
public enum enumGeneralItemTable
{
	general_item = (int)TableContainer.TableObject.GeneralItemTable,
}
