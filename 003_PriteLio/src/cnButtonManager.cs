/// <summary>
/// The guide mode's (cnGuideMode, mode 20) names for GameFrame (manager 2): function 24 answers
/// 1 when the first-use panel had nothing open, function 21 opens the help of a first-use
/// condition. The guide change notice has no manager here: it goes to the hub (18), which drops it.
/// </summary>
public class cnButtonManager
{
	public enum FuncType
	{
		GetInputFreeze = 2,
		MenuExit = 2,
		GuideChange = 18,
	}

	public enum FreezeType
	{
		GuideModeF = 24,
	}
}
