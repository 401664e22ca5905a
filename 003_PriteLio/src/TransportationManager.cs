/// <summary>The transport list the mode builds: wyvern routes, an item's free warp, or a guide's warp routes.</summary>
public class TransportationManager
{
	public enum TransportType
	{
		UPRISERS,
		FOLLOWERS,
		CYPHERS,
	}
}
