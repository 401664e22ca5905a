/// <summary>CnEquip's SetEquipMode argument by the vendor panel's name: the item tab (eInvenMode_Item).</summary>
public enum eOCCURITEM
{
	EVT_OCCURITEM_EQUIPITEM = eInvenMode.eInvenMode_Item
}
