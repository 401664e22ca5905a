using System;

/// <summary>
/// One resurrection point: its number, position, zone and respawn range.
/// </summary>
[Serializable]
public class XComElement : BaseTableElement
{
	public int m_iXcomNumber;
	public int m_iXpos;
	public int m_iYpos;
	public int m_iZpos;
	public int m_iZone;
	public int m_iFree;
	public int m_iRegenRangeMin;
	public int m_iRegenRangeMax;
	public int m_iWarpNumber;
}
