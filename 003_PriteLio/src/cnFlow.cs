/// <summary>
/// The managers the vendor (cnVendor, mode 8) addresses, by GlobalManager slot: tables (1),
/// GameFrame (2: the inventory-key check and the help), the own avatar in UserContainer (5), the
/// inventory screens of InventoryManagerScript (11). The camera has no manager here: it goes to
/// the hub (18), which drops it.
/// </summary>
public class cnFlow
{
	public enum CNFLOW
	{
		DATAMANAGER = 1,
		FLOW = 2,
		HELP = 2,
		AVATAR = 5,
		MODE = 11,
		UI = 11,
		CAMERA = 18,
	}

	/// <summary>GameFrame function 24: 1 when the first-use panel had nothing open.</summary>
	public enum FUNC
	{
		IS_INVENTORY_ACCESSIBLE = 24,
	}
}
