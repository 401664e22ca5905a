/// <summary>
/// Screens as the name creation mode opens them: the world mode (5), the character select's
/// return function (2) and the login's world-select function (8).
/// </summary>
public static class CnHUD
{
	public enum Type
	{
		CHARACTERSELECT = 2,
		LocalHUD = 5,
		WORLDSELECT = 8,
	}
}
