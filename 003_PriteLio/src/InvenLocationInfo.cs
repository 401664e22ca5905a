/// <summary>An item location (eIL) of 0: no item.</summary>
public enum InvenLocationInfo
{
	IL_NONE = 0,
}
