/// <summary>
/// Chat notices and the area lookup of the resurrect mode have no manager in this client: they go
/// to the hub (18), which drops them and leaves the event's values as they were.
/// </summary>
public class sChatManager
{
	public enum sFuncType
	{
		ChatDisplay = 18,
		Local = 18,
	}
}
