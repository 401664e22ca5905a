/// <summary>cnBuddySystemManager functions the chat calls: mark the buddy for removal, warp to the group.</summary>
public enum eCnEvent_Param1
{
	REMOVE_BUDDY = cnBuddySystemManager.FuncType.SetRemoveBuddy,
	BUDDY_WARP_TO_GROUP = cnBuddySystemManager.FuncType.OnBuddyWarpToGroup,
}
