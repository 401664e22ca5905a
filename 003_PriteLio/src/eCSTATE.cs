/// <summary>sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH flag of the inventory pose (0x10, as GameFrame sends it).</summary>
public enum eCSTATE
{
	OVER_SPECIAL1 = 0x10,
}
