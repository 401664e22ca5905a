/*
 * Serializable table row holding an instance's zone position, name value, maximum score and sort
 * order.
 */
using System;

[Serializable]
public class InstanceElement : BaseTableElement
{
	public int m_iZoneX;	
	public int m_iZoneY;		
	
	public int m_iInstanceNameID;	
	
	public int m_iIsEP;
	public int m_ScoreMax;
	public int m_SortIndex;
}
