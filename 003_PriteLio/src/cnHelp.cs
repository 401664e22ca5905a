/// <summary>GameFrame function InitHelp3: the help page of a first-use condition.</summary>
public class cnHelp
{
	public enum FUNC
	{
		CONDITIONAL_OPEN = 21,
	}

	public enum eHELP
	{
		HELP_VENDOR = (int)cnFirstUseSysManager.eConditon.Vendor,
	}
}
