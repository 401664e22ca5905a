/*
 * Holds the guide rows and their strings as two serialized arrays. GetAt selects one of these
 * arrays by a table number and returns an element by its position.
 */
using System;
using UnityEngine;


[Serializable]
public class GuideElement : BaseTableElement
{
	public int m_iNameIndex;
	public int m_iSelect;
	public int m_iLoginNomail;
	public int m_iLoginMail;
	public int m_iLevelUp;
	public int[] m_iQuest = new int[36];
}

[Serializable]
public class GuideStringElement : BaseTableElement
{
	public int		m_iNum;
	public string		m_pszString;
}

[Serializable]
public class GuideTableScript : BaseTableObject
{
		public enum Type
		{
			Data = 0,
			String,
		};

		public GuideElement[] m_pGuideData;
		public GuideStringElement[] m_pGuideStringData;

		/// <summary>
		/// The iTable value must match a Type value, so 0 selects m_pGuideData and 1 selects
		/// m_pGuideStringData. Any other value is logged and returns null, and an out-of-range
		/// iIndex throws.
		/// </summary>
		public override BaseTableElement GetAt(int iTable, int iIndex)
		{
				switch (iTable)
				{
				case (int)Type.Data:
						return m_pGuideData[iIndex];
				case (int)Type.String:
						return m_pGuideStringData[iIndex];
				default:
						Debug.Log("cannot find table data [GuideTableScript : " + iTable + "]");
						return null;
				}
		}
}
