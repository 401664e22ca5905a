/*
 * Three NameStringElement arrays, with GetAt picking one by Type value.
 */
using System;
using UnityEngine;

[Serializable]
public class NameTableScript : BaseTableObject  
{
	public enum Type
	{
		First		= 0,
		Middle,
		Last,
		Max
	}

	public NameStringElement[]			m_pFirstName;
	public NameStringElement[]			m_pMiddleName;
	public NameStringElement[]			m_pLastName;
	
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		// iTable 0, 1 and 2 select the first, middle and last arrays; any other value, including
		// Max (3), logs and returns null, while a bad iIndex throws.
		switch(iTable)
		{
		case (int)Type.First:
			return m_pFirstName[iIndex];
		case (int)Type.Middle:
			return m_pMiddleName[iIndex];
		case (int)Type.Last:
			return m_pLastName[iIndex];
		default:
			Debug.Log("cannot find table data [NameTableScript : " + iTable.ToString () + "]");
			return null;
		}
	}
}
