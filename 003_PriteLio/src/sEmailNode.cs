/// <summary>
/// One mail entry. iMode tells player mail apart from system mail.
/// </summary>
public class sEmailNode
{
	public int				iMode;			// Public Or System
	public MissionElement	Mission;
	public string			strName;
	public string			strContents;	// for Ver 0.11
};
