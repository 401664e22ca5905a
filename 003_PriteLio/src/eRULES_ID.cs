/// <summary>Rows of the rules table (TableObject.RulesTable) for the item equip service.</summary>
public enum eRULES_ID
{
	eRI_ITEM_EQUIP_SERVICE_2 = 2,
	eRI_ITEM_EQUIP_SERVICE_3 = 3,
}
