/*
 * Serializable table row holding one string field, m_pstrNameString.
 */
using System;
using UnityEngine;

[Serializable]
public class NameStringElement : BaseTableElement {
	public string m_pstrNameString;
}
