/// <summary>
/// Closes a map load that went through a repair.
/// </summary>
public static class XmlLoader
{
	/// <summary>
	/// Called once a repair cycle is over (DongLoader.Mode tells whether it worked). Nothing in
	/// this client waits on the call, so it has nothing left to do.
	/// </summary>
	public static void LoadCompleted()
	{
	}
}
