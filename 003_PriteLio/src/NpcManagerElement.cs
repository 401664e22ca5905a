/// <summary>
/// NpcContainer function SearchTableID finds the NPC of a table id; GetTransportWarpID the warp location a
/// transport NPC stands at. The interaction flag has no NpcContainer function and goes to the hub (ManagerType.Hub).
/// </summary>
public enum NpcManagerElement
{
	GetNpcBySubType = 3,
	NpcInteraction = 3,
	GetNpcTranportWarpID = (int)NpcContainer.FuncType.GetTransportWarpID,
}
