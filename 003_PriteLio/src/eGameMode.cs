/// <summary>
/// GameFrame's mode numbers (the GameModes slots), for GameFrame.IsGameMode.
/// </summary>
public enum eGameMode
{
	MainGame = 5,
	Launcher = 13,
}
