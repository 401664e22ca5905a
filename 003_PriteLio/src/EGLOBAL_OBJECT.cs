/// <summary>
/// GlobalManager's manager slots, for GlobalManager.GetManager.
/// </summary>
public enum EGLOBAL_OBJECT
{
	NPC_CONTAINER = 4,
	ShinyContainer = 7,
	MISSION_MANAGER = 12,
	GROUP_MANAGER = 13,
}
