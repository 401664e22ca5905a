/*
 * Serializable table row with two integer fields, m_iChatString and m_iLinkChatNum.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuChatClassElement : BaseTableElement {
	public int m_iChatString;
	public int m_iLinkChatNum;
}
