/// <summary>
/// NpcContainer function SearchTableID finds the NPC of a table id. The interaction flag and the
/// transport warp id have no NpcContainer function and go to the hub (ManagerType.Hub).
/// </summary>
public enum NpcManagerElement
{
	GetNpcBySubType = 3,
	NpcInteraction = 3,
	GetNpcTranportWarpID = 4,
}
