/// <summary>The first-use hints the race mode raises, as GameFrame raises them for the same events.</summary>
public enum QUESTMISSION
{
	ITEM_PICK = (int)cnFirstUseSysManager.eConditon.OpenInventory,
	CHARGE_LOW = (int)cnFirstUseSysManager.eConditon.Fatigue,
}
