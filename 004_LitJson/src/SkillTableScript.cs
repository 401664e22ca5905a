/*
 * Holds the skill table's skill, buff, icon and string arrays: GetAt picks one by iTable and
 * indexes it, while GetSkillStringDataByID searches the strings by m_iID.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillTableScript : BaseTableObject
{
	/// <summary>
	/// The numeric values are the iTable indices that GetAt accepts (skill 0, buff 1, icon 2, string 3).
	/// </summary>
	public enum Type
	{
		Data = 0,
		Buff,
		Icon,
		String,
		Max,
	}

	public SkillElement[] m_pSkillData;
	public SkillBuffElement[] m_pSkillBuffData;
	public IconElement[] m_pSkillIconData;
	public StringTableElement[] m_pSkillStringData;

	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch (iTable)
		{
		// An iIndex outside the chosen array throws; only an unknown iTable reaches the null
		// return.
		case (int)Type.Data:	return m_pSkillData[iIndex];
		case (int)Type.Buff:	return m_pSkillBuffData[iIndex];
		case (int)Type.Icon:	return m_pSkillIconData[iIndex];
		case (int)Type.String:	return m_pSkillStringData[iIndex];
		}

		Debug.Log("cannot find table data [SkillTableScript : " + iTable + "]");
		return null;
	}

	public StringTableElement GetSkillStringDataByID(int ID)
	{
		// Scans in order and returns the first string whose m_iID equals ID, or null when none
		// matches.
		for (int i = 0; i < m_pSkillStringData.Length; ++i)
		{
			if (m_pSkillStringData[i].m_iID == ID)
				return m_pSkillStringData[i];
		}

		return null;
	}
}
