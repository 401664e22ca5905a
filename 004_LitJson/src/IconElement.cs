/*
 * Serializable table row with three integer icon fields, built on BaseTableElement.
 */
using System;
using UnityEngine;


[Serializable]
public class IconElement : BaseTableElement
{
	public int	m_iIconNumber;
	public int	m_iIconType;
	public int	m_pIsCustom;
}
