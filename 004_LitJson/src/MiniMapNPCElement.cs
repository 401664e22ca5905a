/*
 * Serializable table row storing a Vector3 position and an integer type.
 */
using System;
using UnityEngine;

[Serializable]
public class MiniMapNpcElement : BaseTableElement {
	public Vector3 kPos;
	public int m_iType;
}
