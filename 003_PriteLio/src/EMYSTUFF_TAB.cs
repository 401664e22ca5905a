/// <summary>
/// What NanoCom opens My Stuff (CnEquip, mode 6) on, by its eInvenMode; RESET is the login mode's
/// (mode 1) InitLoginMode, sent after leaving for the main title.
/// </summary>
public enum EMYSTUFF_TAB
{
	INVENTORY = eInvenMode.eInvenMode_Item,
	NANO = eInvenMode.eInvenMode_NanoBook,
	RESET = 8,
}
