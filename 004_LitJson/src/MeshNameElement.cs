/*
 * Serializable table row holding six strings, mesh model and texture names in M and F variants,
 * plus the integer m_pIsCustom.
 */
using System;
using UnityEngine;

[Serializable]
public class MeshNameElement : BaseTableElement {
	public string m_pstrMMeshModelString;
	public string m_pstrMTextureString;
	public string m_pstrMTextureString2;
	public string m_pstrFTextureString;
	public string m_pstrFTextureString2;
	public string m_pstrFMeshModelString;
	public int m_pIsCustom;
}
