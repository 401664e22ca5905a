/// <summary>
/// Where a reward item goes: 1 the inventory, as the own slots number their stores.
/// </summary>
public enum eITEM_LOCATION
{
	INVENTORY = 1,
}
