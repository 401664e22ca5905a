/// <summary>
/// Screen effects of the game frame: 15 is its FadeInOut function.
/// </summary>
public enum EventEffect
{
	Fade = 15,
}
