/*
 * A chest item row type and a container of data, string and icon arrays. GetAt chooses the array
 * by Type and logs and returns null for Max or unknown ids.
 */
using UnityEngine;

[System.Serializable]
public class ChestItemElement : BaseTableElement
{
	/// <summary>
	/// These fields hide the same-named ones in BaseTableElement. Code reading through a
	/// BaseTableElement reference sees the base copies, for example m_iStackNumber as 1 from the
	/// base constructor rather than this field.
	/// </summary>
	public int m_iItemNumber;
	public int m_iItemName;
    public int m_iChestDesc;
	public int m_iTradeAble;
	public int m_iItemPrice;
	public int m_iItemSellPrice;
	public int m_iSellAble;
	public int m_iStackNumber;
    public int m_iIcon;

    public int m_iChestCheck;
}

[System.Serializable]
public class ChestItemTableScript : BaseTableObject
{
	public enum Type
	{
		Data,
		String,
        Icon,
		Max
	}
	
	public ChestItemElement[] m_pItemData;
	public StringTableElement[] m_pItemStringData;
    public IconElement[] m_pItemIconData;
	
	public override BaseTableElement GetAt (int iTable, int iIndex)
	{
		switch(iTable)
		{
		case (int)Type.Data:
			return m_pItemData[iIndex];

		case (int)Type.String:
			return m_pItemStringData[iIndex];

        case (int)Type.Icon:
            return m_pItemIconData[iIndex];
		}

        Debug.Log("cannot find table data [ChestItemTable : " + iTable.ToString() + "]");

		return null;
	}
}
