/// <summary>
/// GameFrame's screen fades (event 2,15): in and out, over black or white.
/// </summary>
public enum eFadeType
{
	None,
	In,
	Out,
	WIn,
	WOut,
}
