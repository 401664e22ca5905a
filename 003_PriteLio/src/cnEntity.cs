/// <summary>Item locations as the slot events take them (eIL): 1 is the inventory.</summary>
public class cnEntity
{
	public enum eSlotType
	{
		eSlotType_Inventory = 1,
	}
}
