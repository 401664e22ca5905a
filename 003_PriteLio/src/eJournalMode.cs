/// <summary>
/// The mission journal's page (mode 7): the Active and Completed tabs, a task offered by an NPC
/// (Allow) and a task handed in for its reward (Reward).
/// </summary>
public enum eJournalMode
{
	eJM_ActiveMission,
	eJM_CompletedMission,
	eJM_Allow,
	eJM_Reward,
}
