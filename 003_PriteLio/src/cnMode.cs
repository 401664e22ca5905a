/// <summary>
/// InventoryManagerScript functions for the vendor: StartGUIMode (the vendor goods, and leaving
/// with MODE.VENDOR, the exit screen), SellItem and RecentItem (the buy-back list), InitSlot
/// (redraws the slots after money changed).
/// </summary>
public class cnMode
{
	public enum FUNC
	{
		RESET = 0,
		EXIT = 0,
		VENDOR_SELL_SUCC = 3,
		VENDOR_BUY_SUCC = 4,
		VENDOR_CASH_SUCC = 6,
	}

	/// <summary>The screen StartGUIMode goes to when the vendor closes: GUIMode.eGui_Exit.</summary>
	public enum MODE
	{
		VENDOR = (int)GUIMode.eGui_Exit,
	}
}
