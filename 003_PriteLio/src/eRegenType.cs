/// <summary>sP_CL2FE_REQ_PC_REGEN.iRegenType: at a revival point, by phoenix power (self or group), by item.</summary>
public enum eRegenType
{
	REGEN_NORMAL = 0,
	REGEN_PHOENIX = 1,
	REGEN_PHOENIX_GROUP = 2,
	ITEM = 3,
}
