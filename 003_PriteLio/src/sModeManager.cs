/// <summary>The resurrect mode's name for GameFrame (manager 2).</summary>
public class sModeManager
{
	public enum sFuncType
	{
		Mode = 2,
	}
}
