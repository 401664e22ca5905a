/// <summary>
/// The character-slot event scene's data requests, as the creation mode asks them.
/// </summary>
public static class cnSelnorixCharSlotEventScene
{
	public enum eSCData
	{
		GET_SLECTED_SHARD_NUM = 0,
	}
}
