/// <summary>
/// Manager numbers of the CnEvent routing by the nano animation's names: sAction is the game frame
/// (manager 2), which passes an action on to the mode that shows it.
/// </summary>
public static class CnNetwork
{
	public static class MessageType
	{
		public const int sAction = 2;
	}
}
