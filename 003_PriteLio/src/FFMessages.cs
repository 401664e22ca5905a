/// <summary>
/// Chat notices of the map-load repair.
/// </summary>
public static class FFMessages
{
	public const string FailedRepair = "The map could not be repaired. The errors follow.";
	public const string SuccessfulRepair = "The map was repaired.";
}
