/// <summary>
/// General item kinds (GeneralItemElement.m_iItemType) by the gum popup's names: 2 the batteries the
/// vendor sells through its battery request, 3 the nano gums the popup control opens this popup for.
/// </summary>
public static class cnItemTable
{
	public enum eItemType
	{
		eItem_BW = 2,
		eItem_Consumables = 3,
	}
}
