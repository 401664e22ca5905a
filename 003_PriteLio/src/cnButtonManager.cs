/// <summary>
/// The guide mode's (cnGuideMode, mode 20) names for GameFrame (manager 2): function 24 answers
/// 1 when the first-use panel had nothing open, function 21 opens the help of a first-use
/// condition. The guide change notice, the fame cost and the mentor bonus have no manager here: they go to
/// the hub (18), which drops them.
/// </summary>
public class cnButtonManager
{
	public enum FuncType
	{
		GetInputFreeze = 2,
		MenuExit = 2,
		GuideChange = 18,
		// The guide's fame cost (function 9, guide number in slot 0, cost written back there) and
		// the mentor bonus (function 30) have no receiver in this copy: they go to the hub too,
		// so slot 0 keeps the guide number and the server alone decides the change.
		GetInputFM = 18,
		SetMBonus = 18,
	}

	public enum FreezeType
	{
		GuideModeF = 24,
	}
}
