/// <summary>
/// What NanoCom opens My Stuff (CnEquip, mode 6) on, by its eInvenMode; RESET is the login mode's
/// (mode 1) InitLoginMode, sent after leaving for the main title.
/// </summary>
public enum EMYSTUFF_TAB
{
	INVENTORY = 0,
	NANO = 1,
	RESET = 8,
}
