/// <summary>The team an NPC is talked to in (Status.iTeam, the NPC table's m_iTeam): 1, the friendly NPCs' (2 is the monsters').</summary>
public enum eCHARTYPE
{
	eCT_NPC = 1,
}
