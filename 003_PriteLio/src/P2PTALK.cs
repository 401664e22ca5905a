/// <summary>The trade mode's handler numbers by the trade panel's names: accepting is the confirm handler.</summary>
public static class P2PTALK
{
	public const int TO_CLIENT = 2;
}
