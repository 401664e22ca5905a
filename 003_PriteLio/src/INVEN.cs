/// <summary>Item move locations by the attack code's names: the worn equipment (weapon slots 0 and 7).</summary>
public enum INVEN
{
	C_INVEN = 0
}
