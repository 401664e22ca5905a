/// <summary>
/// GameFrame.iPVPMode: no duel under way.
/// </summary>
public enum ePVPMode
{
	NONE,
}
