/// <summary>The field menu's button switch, which no manager of this client takes (the hub drops it).</summary>
public static class GUI02_FieldMenu
{
	public enum FuncType
	{
		EnableButton = 4,
	}
}
