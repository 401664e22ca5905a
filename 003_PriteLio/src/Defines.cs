/// <summary>The item location (eIL) of the inventory.</summary>
public static class Defines
{
	public const int InvenLoc = 1;
}
