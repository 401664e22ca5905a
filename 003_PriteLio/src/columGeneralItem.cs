/// <summary>The general item table's item rows (sub-table 0).</summary>
public enum columGeneralItem
{
	item_num = 0,
}
