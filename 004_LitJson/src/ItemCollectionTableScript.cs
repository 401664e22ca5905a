/*
 * Serializable rows for item collections and their categories, plus a table object whose GetAt
 * serves collection rows by index.
 */
using System;

[Serializable]
public class ItemCollectionCategoryElement : BaseTableElement
{
	public int		m_iCategoryGroup;

	public string	m_strCategoryName;

	public int		m_iPointDamage;
	public int		m_iGroupDamage;

	public int		m_iDefense;
	public int		m_iHealth;
}

[Serializable]
public class ItemCollectionElement : BaseTableElement
{
	public int m_iItemID;
	public int m_iItemType;

	public int m_iCategoryGroup;
}

[Serializable]
public class ItemCollectionTableScript : BaseTableObject
{
	public ItemCollectionElement[]         m_pCollectionData;
	public ItemCollectionCategoryElement[] m_pCategoryData;

	public override BaseTableElement GetAt(int iTable, int iIndex) 
	{
		// The table number is ignored, so GetAt never returns category rows.
		return m_pCollectionData[iIndex];
	}
}
