/*
 * Holds skill book rows, their strings and their icons in three serializable arrays. GetAt reads
 * iTable as Type (0 data, 1 string, 2 icon) and returns the row at iIndex as a BaseTableElement.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillBookTableScript : BaseTableObject
{
	public enum Type
	{
		Data = 0,
		String,
		Icon,
		/// <summary>
		/// Max (3) only counts the tables, so passing it to GetAt goes to the log-and-null path.
		/// </summary>
		Max,
	}

	public SkilBookItemElement[] m_pSkillBookElement;
	public StringTableElement[] m_pSkillBookString;
	public IconElement[] m_pSkillBookIconData;

	/// <summary>
	/// An unknown iTable logs and returns null. An out-of-range iIndex throws.
	/// </summary>
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch (iTable)
		{
		case (int)Type.Data:	return m_pSkillBookElement[iIndex];
		case (int)Type.String:	return m_pSkillBookString[iIndex];
		case (int)Type.Icon:	return m_pSkillBookIconData[iIndex];
		}

		Debug.Log("cannot find table data [SkillBookTableScript : " + iTable + "]");
		return null;
	}
}
