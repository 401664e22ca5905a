/// <summary>Popup depths by the equip panel's names: the trade's popups take 2, as the trade panel opens them.</summary>
public enum GUICode
{
	GUI_TRADE = 2,
}
