/// <summary>
/// The login window's logon check: the game frame's GetCurrentGameMode (manager 2, function 2),
/// which answers the current mode in slot 0 (1 while the login screen is up).
/// </summary>
public static class CnAPP
{
	public enum Component
	{
		TitleScreen = 2,
	}

	public enum Event
	{
		CheckLogon = 2,
	}
}
