/*
 * One serializable table of status rows, each carrying a fixed 22-entry integer map, served by
 * index through GetAt.
 */
using System;

[Serializable]
public class StatusElement : BaseTableElement
{
	public int[] m_iConditionMap = new int[22];
}

[Serializable]
public class StatusTableScript : BaseTableObject
{
	public StatusElement[] m_pConditionData;

	public override BaseTableElement GetAt(int iTable, int iIndex) 
	{
		return m_pConditionData[iIndex];
	}
}
