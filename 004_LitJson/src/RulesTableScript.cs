/*
 * Holds the rules pages and their strings; GetAt picks the array by iTable (Data 0, String 1),
 * logging and returning null otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class RulesTableScript : BaseTableObject
{
	public enum Type
	{
		Data = 0,
		String,
		Max,
	}

	public RulesTableElement[] m_pRulesData;
	public StringTableElement[] m_pRulesString;

	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch (iTable)
		{
		case (int)Type.Data:	return m_pRulesData[iIndex];
		case (int)Type.String:	return m_pRulesString[iIndex];
		}

		Debug.Log("cannot find table data [RulesTableScript : " + iTable + "]");
		return null;
	}
}
