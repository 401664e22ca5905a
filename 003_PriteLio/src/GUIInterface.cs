/// <summary>GameFrame functions: ChangeGameMode (leaving), FadeInOut, and 24 (1 when the first-use panel had nothing open).</summary>
public enum GUIInterface
{
	DestroyGUI = 1,
	Fade = 15,
	IsAction = 24,
}
