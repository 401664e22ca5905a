/*
 * Serializable table row with ten integer fields, m_iChatNum1 through m_iChatNum10, declared as
 * separate members rather than an array.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuChatTableElement : BaseTableElement {

	public int m_iChatNum1;
	public int m_iChatNum2;
	public int m_iChatNum3;
	public int m_iChatNum4;
	public int m_iChatNum5;
	public int m_iChatNum6;
	public int m_iChatNum7;
	public int m_iChatNum8;
	public int m_iChatNum9;
	public int m_iChatNum10;
}
