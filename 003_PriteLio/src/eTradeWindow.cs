/// <summary>The trade window: five item slots a side.</summary>
public enum eTradeWindow
{
	eTS_MAX = 5
}
