/*
 * Serializable animation table with one element array per Type. GetAt maps the table number to an
 * array and returns the element at iIndex. Any other number, Max included, logs a warning and
 * returns null.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationElement : BaseTableElement
{
	public int m_iAniState;

	public string m_szSequenceName;
	
	public string m_szNextMotion;
	
	public int m_iEndOfSequence;
}

[Serializable]
public class AnimationTableScript : BaseTableObject
{
	public enum Type
	{
		Avatar=0,
		Npc,
		Nano,
		Max
	}
	
	public AnimationElement[] m_pAvatarData;

	public AnimationElement[] m_pNpcData;

	public AnimationElement[] m_pNanoData;

	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch ((AnimationTableScript.Type)iTable)
		{
			case AnimationTableScript.Type.Avatar:
				return this.m_pAvatarData[iIndex];

			case AnimationTableScript.Type.Npc:
				return this.m_pNpcData[iIndex];

			case AnimationTableScript.Type.Nano:
				return this.m_pNanoData[iIndex];
		}

		Logger.LogWarning("cannot find table data [AnimationTableScript : " + iTable.ToString() + "]");
		
		return null;
	}
}
