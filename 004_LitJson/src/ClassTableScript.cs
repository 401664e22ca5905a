/*
 * Class type rows, weapon type rows, and a container that also holds class strings and icons.
 * GetAt maps a Type id to one of the four arrays and returns the row at iIndex. Unknown ids give
 * null with no log.
 */
using UnityEngine;

[System.Serializable]
public class ClassTypeElement : BaseTableElement
{
	public int m_iClassNum;
	public int m_iClassName;
	public int m_iWpnType1;
	public int m_iWpnType2;
	public int m_iBasicWpn;
	public int m_iBonusHP;
	public int m_iBonusPow;
	public int m_iBonusAcc;
	public int m_iBonusPro;
	public int m_iBonusDod;
	/// <summary>
	/// Hides BaseTableElement.m_iIcon. Code using a BaseTableElement reference reads the base field
	/// instead.
	/// </summary>
	public int m_iIcon;
}

[System.Serializable]
public class ClassWpnTypeElement : BaseTableElement
{
	public int m_iWpnType;
	public int m_iRateOfFire;
	public int m_iOverheatMax;
	public int m_iOverheatUse;
	public int m_iUnuseCool;
	public int m_iUseCool;
	public int m_iCoolTime;
	public int m_iOverheatEffect;
}

[System.Serializable]
public class ClassTableScript : BaseTableObject
{
	public enum Type
	{
		ClassTypeData,
		ClassWpnTypeData,
		ClassString,
		ClassIconData
	}

	public ClassTypeElement[] m_pClassTypeData;
	public ClassWpnTypeElement[] m_pClassWpnTypeData;
	public StringTableElement[] m_pClassString;
	public IconElement[] m_pClassIconData;

	public override BaseTableElement GetAt (int iTable, int iIndex)
	{
		switch(iTable)
		{
		case (int)Type.ClassTypeData:
			return m_pClassTypeData[iIndex];

		case (int)Type.ClassWpnTypeData:
			return m_pClassWpnTypeData[iIndex];

		case (int)Type.ClassString:
			return m_pClassString[iIndex];

		case (int)Type.ClassIconData:
			return m_pClassIconData[iIndex];
		}

		// Reached only for ids outside 0–3. The index is never checked, so a bad index throws
		// instead of giving null.
		return null;
	}
}
