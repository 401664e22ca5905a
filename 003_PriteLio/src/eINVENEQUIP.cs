/// <summary>The inventory window's mode number (CnEquip, mode 6) as the vendor panel names it.</summary>
public enum eINVENEQUIP
{
	EVT_INVENTORY_EQUIPMENT = 6
}
