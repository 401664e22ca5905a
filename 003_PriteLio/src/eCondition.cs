/// <summary>
/// Game conditions kept as bits by GameCondition; index 0 is the default row of the status table,
/// so the map conditions start at 1. Combat is the one the client sets.
/// </summary>
public enum eCondition
{
	MAP_CONDITION = 1,
	eC_Combat = 1,
	MAX_CONDITION
}
