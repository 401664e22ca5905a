/*
 * Groups five serialized help tables (entries, pages, page descriptions, page strings and general
 * strings) in one object. Each element type derives from BaseTableElement, so GetAt can return any
 * of them through a single table and index pair.
 */
using System;
using UnityEngine;


[Serializable]
public class HelpPageDescTableElement : BaseTableElement
{
	public int	m_iType;
	public int	m_iSize;
	public int	m_iColor;
	public int	m_iString;
}

[Serializable]
public class HelpPageTableElement : BaseTableElement
{
	public int	m_iStartContent;
	public int	m_iEndContent;
}

[Serializable]
public class HelpTableElement : BaseTableElement
{
	public int	m_iTitleStartString;
	public int	m_iSubEndString;
}

[Serializable]
public class HelpTableScript : BaseTableObject
{
		public enum Type
		{
				Data = 0,
				PageData,
				PageDescData,
				PageString,
				String,
		};

		public HelpTableElement[]		m_pHelpData;
		public HelpPageTableElement[]		m_pHelpPageData;
		public HelpPageDescTableElement[]	m_pHelpPageDescData;
		public StringTableElement[]		m_pHelpPageString;
		public StringTableElement[]		m_pHelpString;

        /// <summary>
        /// The iTable value follows the order of the Type enum. For example, GetAt(3, 0) returns
        /// m_pHelpPageString[0] and GetAt(4, 2) returns m_pHelpString[2]. An unknown table number
        /// returns null without logging, and an index outside the chosen array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override BaseTableElement GetAt(int iTable, int iIndex)
        {
            switch (iTable)
            {
            case (int)Type.Data:
                return m_pHelpData[iIndex];
            case (int)Type.PageData:
                return m_pHelpPageData[iIndex];
            case (int)Type.PageDescData:
                return m_pHelpPageDescData[iIndex];
            case (int)Type.PageString:
                return m_pHelpPageString[iIndex];
            case (int)Type.String:
                return m_pHelpString[iIndex];
            }
            return null;
        }
}
