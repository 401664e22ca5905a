/// <summary>
/// The bar popup's functions by the cash mall's names (CnEvent.EventType.BARPOPUP). This client has
/// no bar popup: the event goes to the hub (18), whose functions end at 3, so it is dropped.
/// </summary>
public static class Barpopup
{
	public static class Params
	{
		public const int LEFTSTUFF_UP = 4;
	}
}
