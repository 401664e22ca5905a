/// <summary>
/// The managers NpcIconMode addresses, by GlobalManager slot: windows and the screen fade are
/// GameFrame (2), tables TableContainer (1), NPCs NpcContainer (4), missions cnMissionManager (12),
/// groups cnGroupManager (13), buddies cnBuddySystemManager (14), the own inventory's checks
/// UserContainer (5), which hands them to its UserSlot. The tutorial and the NPC interaction
/// flag have no manager function in this client: they go to the hub itself (18),
/// which drops functions it does not have, so the event keeps the values the caller put in.
/// </summary>
public enum ManagerType
{
	Table = 1,
	TableData = 1,
	ManagerWindow = 2,
	ManagerGui = 2,
	ManagerNpc = 4,
	Inventory = 5,
	Group = 13,
	ManagerBuddy = 14,
	Mission = 12,
	Tutorial = 18,
	Hub = 18,
}
