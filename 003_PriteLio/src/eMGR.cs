/// <summary>GlobalManager slots by the own-avatar skill's names: tables 1, the network manager (which sends its packets) 3, NPCs 4, users 5.</summary>
public enum eMGR
{
	eMGR_TABLE = 1,
	eMGR_EVENT = 3,
	eMGR_NPC = 4,
	eMGR_USER = 5
}
