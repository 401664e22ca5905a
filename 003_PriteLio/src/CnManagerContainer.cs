/// <summary>GlobalManager slots by the text manager's names: the table manager is slot 1.</summary>
public static class CnManagerContainer
{
	public enum ManagerIndex
	{
		Table = 1
	}
}
