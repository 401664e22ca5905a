/// <summary>An item table's m_iSellAble: 1 when the item can be sold.</summary>
public enum eSELL
{
	eSELL_Impossible = 0,
	eSELL_Possible = 1,
}
