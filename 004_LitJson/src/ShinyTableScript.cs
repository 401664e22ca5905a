/*
 * Holds shiny rows, their strings and their mesh names in three serializable arrays. GetAt reads
 * iTable as Type (0 data, 1 string, 2 mesh) and returns the row at iIndex.
 */
using System;
using UnityEngine;

[Serializable]
public class ShinyTableScript : BaseTableObject
{
	public enum Type
	{
		Data = 0,
		String,
		Mesh,
		/// <summary>
		/// Max (3) is the table count, not a table, so GetAt treats it as unknown.
		/// </summary>
		Max,
	}

	public ShinyElement[] m_pShinyData;
	public StringTableElement[] m_pShinyStringData;
	public MeshNameElement[] m_pShinyMeshData;

	/// <summary>
	/// An unknown iTable logs and returns null. An out-of-range iIndex throws.
	/// </summary>
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch (iTable)
		{
		case (int)Type.Data:	return m_pShinyData[iIndex];
		case (int)Type.String:	return m_pShinyStringData[iIndex];
		case (int)Type.Mesh:	return m_pShinyMeshData[iIndex];
		}

		Debug.Log("cannot find table data [ShinyTableScript : " + iTable + "]");
		return null;
	}
}
