/*
 * First-use help rows and their strings. GetAt maps table 0 to data rows and table 1 to strings
 * and returns null for other tables, while a row index outside an array throws.
 */
using System;

[Serializable]
public class FirstUseTableElement : BaseTableElement {

	public int m_iString;
	public int m_iCompDuration;
	public int m_iIconDuration;
	public int m_iHelpSub;
	public int m_iHelpMain;
}

[Serializable]
public class FirstUseTableScript : BaseTableObject
{
    public enum Type
    {
        Data,
        String
    };

	public FirstUseTableElement[] 	m_pFirstUseData;
	public StringTableElement[]		m_pFirstUseString;

    public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch(iTable)
		{
			case 0: return m_pFirstUseData[iIndex];
			case 1: return m_pFirstUseString[iIndex];
		}

		return null;
	}
}
