/// <summary>GameFrame (manager 2), whose function 24 is 1 when the first-use panel had nothing open.</summary>
public enum eCnGameFrame
{
	Game_UI = 2,
}
