/*
 * Holds XComElement rows and returns the row at the given index, whatever table number is passed.
 */
using System;

[Serializable]
public class XComTableScript : BaseTableObject
{
	public XComElement[] m_pXComData;

	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		// An index outside the array throws IndexOutOfRangeException.
		return m_pXComData[iIndex];
	}
}
