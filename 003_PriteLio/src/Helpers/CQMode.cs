/// <summary>Game frame mode numbers by the GUI helper's name: the main game (cnMainGame) is mode 5.</summary>
public enum CQMode
{
	CLIENT_MODE_GAMING = 5
}
