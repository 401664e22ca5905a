/// <summary>Game frame mode numbers by the game condition code's names: the main game is mode 5.</summary>
public static class priteLioGameState
{
	public const int GameStateGAMEMAIN = 5;
}
