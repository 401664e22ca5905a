/*
 * Word filter tables: GetAt returns a row from the white, black or name list for table 0, 1 or 2,
 * following Type's order. It returns null for any other table number without logging.
 */
using System;

[Serializable]
public class FilterTableScript : BaseTableObject
{
    public enum Type
    {
        WhiteData,
        BlackData,
        NameData
    };

	public FilterElement[] m_pWhiteFilterData;
	public FilterElement[] m_pBlackFilterData;
	public FilterElement[] m_pNameFilterData;

    public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch(iTable)
		{
			case 0: return m_pWhiteFilterData[iIndex];
			case 1: return m_pBlackFilterData[iIndex];
			case 2: return m_pNameFilterData[iIndex];
		}

		return null;
	}
}
