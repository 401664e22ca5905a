/// <summary>The quest window's map change, which no manager of this client takes (the hub drops it).</summary>
public static class GUI04_QuestAccept
{
	public enum FuncType
	{
		ChangeMap = 4,
	}
}
