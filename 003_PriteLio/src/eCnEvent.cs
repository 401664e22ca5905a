/// <summary>The chat's name for cnBuddySystemManager (manager 14).</summary>
public enum eCnEvent
{
	BUDDY_LIST = 14,
}
