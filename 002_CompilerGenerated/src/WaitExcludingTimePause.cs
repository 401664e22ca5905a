/// <summary>
/// Yielded in a coroutine: waits the given seconds of game time, not counting time while the game is paused.
/// </summary>
public class WaitExcludingTimePause : WaitForSecondsExcludingTimePause
{
	public WaitExcludingTimePause(float seconds) : base(seconds) { }
}
