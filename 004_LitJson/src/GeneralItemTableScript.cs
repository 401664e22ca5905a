using UnityEngine;
using System;

/// <summary>
/// Numeric fields mostly hold indices into other tables or flags.
/// </summary>
[Serializable]
public class GeneralItemElement : BaseTableElement {
        public int m_iItemNumber;					// item number
        public int m_iItemName;						// item name string index
        public int m_iComment;						// comment string index
        public int m_iTradeAble;					// this item is tradable
        public int m_iItemPrice;					// item price
        public int m_iItemSellPrice;				// item sell price
        public int m_iSellAble;						// does this can be selled
        public int m_iStackNumber;					// max count that can be stacked
        public int m_iBatteryRecharge;
        public int m_iItemType;						// item type
        public int m_iStimPackAttri;
        public int m_iLinkSkill;					// link skill number for this item
        public int m_iIcon;							// item icon index
		public int m_iCash;
        public int m_iParam1;
}

[Serializable]
public class GeneralItemTableScript : BaseTableObject {
    public enum Type
    {
        Data,
        String,
        Icon,

        Max,
		// Names the callers use for the item rows.
		Null = Data,
		eType_Index = Data
    };

    public GeneralItemElement[]   	m_pItemData;
    public StringTableElement[]     m_pItemStringData;    
    public IconElement[]			m_pItemIconData;

    /// <summary>
    /// The order matches Type: Data 0, String 1, Icon 2; other numbers log and return null.
    /// </summary>
    public override BaseTableElement GetAt(int iTable, int iIndex)
    {
        switch (iTable)
        {
            case 0:
                return m_pItemData[iIndex];
            case 1:
                return m_pItemStringData[iIndex];
            case 2:
                return m_pItemIconData[iIndex];
            default:
                Debug.Log("cannot find table data [GeneralItemTableScript : " + iTable + "]");
                return null;
        }
    }
}
