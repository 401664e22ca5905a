/*
 * Serializable table row carrying a single integer field, m_iLinkEmoteNum.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuChatEmoteElement : BaseTableElement {
	public int m_iLinkEmoteNum;
}
