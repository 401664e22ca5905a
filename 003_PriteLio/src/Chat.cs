/// <summary>A chat announcement with no manager in this client: it goes to the hub (18), which drops it.</summary>
public class Chat
{
	public enum FuncType
	{
		ReceiveAnouncement = 18,
	}

	public enum AnouncementType
	{
		Promotion = 3,
	}
}
