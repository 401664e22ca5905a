/// <summary>System message rows by number.</summary>
public enum eSTRINGBOX
{
	eSTRING_492 = 492,
}
