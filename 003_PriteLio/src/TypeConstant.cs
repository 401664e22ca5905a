/// <summary>Class table sub-tables by the attack code's names: the weapon-type rows hold the overheat values.</summary>
public static class TypeConstant
{
	public enum eType
	{
		Type_OverheatWpn = ClassTableScript.Type.ClassWpnTypeData
	}
}
