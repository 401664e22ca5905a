/// <summary>NpcTableElement.m_iMapIcon of the combination rule NPC.</summary>
public enum eNPCICON
{
	eMI_COMBI_RULE = 1,
}
