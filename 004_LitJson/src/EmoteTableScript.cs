/*
 * Holds two emote tables, animation rows and texture rows, and GetAt returns a row by table number
 * and index. Any other table number is logged and gives null. An index outside the array throws.
 */
using System;
using UnityEngine;

[Serializable]
public class EmoteAnimationElement : BaseTableElement
{ 
	public int m_iEmoteNumber; 
	public int m_iUser;
	public int m_iAvatarAnimation; 
	public int m_iNanoAnimation;
	public int m_iTexture;
	public int m_iDuration;
}

[Serializable]
public class EmoteTableScript : BaseTableObject
{
	public enum Type
	{
		Animation,	
		Texture,
		Max
	}

	public EmoteAnimationElement[] m_pEmoteAnimationData;
	public MeshNameElement[] m_pEmoteTextureData;

	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		if(iTable == (int)Type.Animation)
		{
			return m_pEmoteAnimationData[iIndex];
		}
		else if(iTable == (int)Type.Texture)
		{
			return m_pEmoteTextureData[iIndex];
		}
		else
		{
			Debug.Log("cannot find table data [EmoteTableScript : " + iTable + "]");
		}

		return null;
	}
}
