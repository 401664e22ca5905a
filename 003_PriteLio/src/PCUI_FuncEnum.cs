/// <summary>GameFrame function InitHelp3: the help page of a first-use condition.</summary>
public enum PCUI_FuncEnum
{
	PCUI_SHOW_HELP = 21,
}
