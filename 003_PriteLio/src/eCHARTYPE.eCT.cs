/// <summary>The team (Status.iTeam, the NPC table's m_iTeam) of the NPCs one talks to: 1, the players' side (monsters are 2 and up).</summary>
public enum eCHARTYPE
{
	eCT_NPC = 1,
}
