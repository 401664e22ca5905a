/*
 * Serializable table row pairing the string m_szString with the integer m_iButtonType.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageElement : BaseTableElement {
	public string m_szString;
	public int m_iButtonType;
}
