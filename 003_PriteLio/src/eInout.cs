/// <summary>Which way a popup's item goes: into the window (from the bag) or out of it.</summary>
public enum eInout
{
	eIn,
	eOut,
	In = eIn
}
