/// <summary>The popup depth of an item's icon popup, as the inventory opens its item popups.</summary>
public static class RpcDataType
{
	public const int PET_ICON_TYPE = 7;
}
