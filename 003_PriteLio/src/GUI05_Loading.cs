/// <summary>The loading screen's clear, which no manager of this client takes (the hub drops it).</summary>
public static class GUI05_Loading
{
	public enum FuncType
	{
		ClearScreen = 4,
	}
}
