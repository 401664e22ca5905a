/// <summary>sTransportLocation.eTT: a warp point or an aspio (monkey) route.</summary>
public enum eTransportType
{
	eTT_WARP = 1,
	eTT_ASPIO = 2,
}
