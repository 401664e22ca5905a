/*
 * Serializable vendor rows of NPC, sort order, item and sell cost, served by index through a GetAt
 * that ignores the table number.
 */
using System;

[Serializable]
public class VendorItemElement : BaseTableElement
{
	public int	m_iNpcNumber;
	public int	m_iSortNumber;
	public int	m_iItemType;
	public int	m_iitemID;
	public int	m_iSellCost;
}

[Serializable]
public class VendorTableScript : BaseTableObject
{
	public VendorItemElement[] m_pItemData;
	
	public override BaseTableElement GetAt(int iTable, int iIndex) {		return m_pItemData[iIndex]; 	}
}
