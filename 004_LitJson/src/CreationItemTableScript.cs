/*
 * Holds creation item data as an array of serializable elements, each with male and female shirt,
 * pants, shoes, hair and face integers plus a weapon integer.
 */
using UnityEngine;
using System;
using System.Data;//DB처리
using MySql.Data.MySqlClient;

[Serializable]
public class CreationItemElement : BaseTableElement
{
	public int m_iShirtM;
	public int m_iPantsM;
	public int m_iShoesM;
	public int m_iHairM;
	public int m_iFaceM;
	public int m_iShirtF;
	public int m_iPantsF;
	public int m_iShoesF;
	public int m_iHairF;
	public int m_iFaceF;
	public int m_iWeapon;
}

[Serializable]
public class CreationItemTableScript : BaseTableObject
{
	public CreationItemElement[] m_pCreationItemData;
	
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		// iTable is unused; iIndex reads the array directly.
		return m_pCreationItemData[iIndex];
	}

}
