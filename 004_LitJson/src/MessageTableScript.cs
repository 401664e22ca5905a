/*
 * Table of MessageElement rows whose GetAt ignores the table argument and indexes the single
 * array.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageTableScript : BaseTableObject  
{
	public MessageElement[] m_pMessageData;

	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		return m_pMessageData[iIndex];
	}
	
}
