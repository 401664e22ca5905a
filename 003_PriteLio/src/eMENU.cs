/// <summary>Game frame functions by the vendor panel's names: opening the inventory switches the mode.</summary>
public enum eMENU
{
	EVT_MENU_OPENINVENTORY = 0
}
