/*
 * Holds the instance, warp and warp-name rows in three serialized arrays and exposes them through
 * GetAt, where a value of Type chooses the array.
 */
using System;
using UnityEngine;

[Serializable]
public class InstanceTableScript : BaseTableObject
{
	public enum Type
	{
		Data = 0,
		Warp,
		WarpName,
		/// <summary>
		/// Max counts the sub-tables and has no array of its own, so GetAt treats it as unknown.
		/// </summary>
		Max,
	}

	public InstanceElement[] m_pInstanceData;
	public WarpElement[] m_pWarpData;
	public NameStringElement[] m_pWarpNameData;

	/// <summary>
	/// An unknown iTable logs and returns null. An out-of-range iIndex throws.
	/// </summary>
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch (iTable)
		{
		case (int)Type.Data:		return m_pInstanceData[iIndex];
		case (int)Type.Warp:		return m_pWarpData[iIndex];
		case (int)Type.WarpName:	return m_pWarpNameData[iIndex];
		}

		Debug.Log("cannot find table data [InstanceTableScript : " + iTable + "]");
		return null;
	}
}
