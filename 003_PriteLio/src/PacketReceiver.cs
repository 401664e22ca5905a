/// <summary>Event routing numbers by the game condition code's names: table lookups go to the table manager (slot 1).</summary>
public static class PacketReceiver
{
	public const int DispatchTableFlag = 1;
}
