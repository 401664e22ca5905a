/// <summary>IMGUI window ids by the name screen's names: the submit window is the only window of mode 4, the name creation.</summary>
public enum eWindowID
{
	win_submitName = 4,
}
