/*
 * Holds four serializable arrays of mission rows: data, journal, strings and rewards. GetAt uses
 * iTable, read as a Type value, to pick one array and returns the row at iIndex as its
 * BaseTableElement base.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionTableScript : BaseTableObject
{
	public enum Type
	{
		Data = 0,
		Journal,
		String,
		Reward,
		/// <summary>
		/// Max (4) counts the tables and names none of them, so GetAt treats it like any unknown
		/// iTable.
		/// </summary>
		Max,
	}

	/// <summary>
	/// An array that was never filled is null, and GetAt then throws when it indexes it.
	/// </summary>
	public MissionElement[] m_pMissionData;
	public JournalElement[] m_pJournalData;
	public NameStringElement[] m_pMissionStringData;
	public RewardElement[] m_pRewardData;

	/// <summary>
	/// An unknown iTable logs and returns null. An out-of-range iIndex throws.
	/// </summary>
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch (iTable)
		{
		case (int)Type.Data:	return m_pMissionData[iIndex];
		case (int)Type.Journal:	return m_pJournalData[iIndex];
		case (int)Type.String:	return m_pMissionStringData[iIndex];
		case (int)Type.Reward:	return m_pRewardData[iIndex];
		}

		Debug.Log("cannot find table data [MissionTableScript : " + iTable + "]");
		return null;
	}
}
