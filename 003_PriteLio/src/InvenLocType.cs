/// <summary>Item locations (eIL) in the packets: 1 is the inventory.</summary>
public enum InvenLocType
{
	INVEN = 1,
}
