/// <summary>InventoryManagerScript function PopupExit: 0 in argument 0 when no inventory popup is open.</summary>
public class cnUI
{
	public enum FUNC
	{
		IS_INVEN_STATUS_SEAMLESS_USABLE = 13,
	}
}
