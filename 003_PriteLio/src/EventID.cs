/// <summary>
/// Manager numbers by the trade panel's names: trade changes go to the game frame (the current
/// mode's handler, cnTrade), a character is looked up in the user container.
/// </summary>
public static class EventID
{
	public const int EVENT_ID_P2P_MODIFY_ITEM = 2;
	public const int EVENT_ID_P2P_SUBMIT = 2;
	public const int EVENT_ID_GET_CHARACTER_OBJECT = 5;
}
