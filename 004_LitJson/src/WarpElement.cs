/*
 * A serializable warp row: destination map and coordinates, an instance flag, level, task, mission
 * and item limits, and a cost.
 */
using System;

[Serializable]
public class WarpElement : BaseTableElement
{
	public int	m_iWarpNumber;
	public int	m_iWarpGroupType;
	public int	m_iNpcNumber;
	public int	m_iIsInstance;
	public int	m_iToMapNum;
	public int	m_iToX;
	public int	m_iToY;
	public int	m_iToZ;
	
	public int	m_iLimit_Level;
	public int	m_iLimit_TaskID;
	public int	m_iMissionID;
	public int 	m_iLimit_ItemType;
	public int 	m_iLimit_ItemID;
	public int 	m_iLimit_UseItemType;
	public int 	m_iLimit_UseItemID;
	public int	m_iCost;
}
