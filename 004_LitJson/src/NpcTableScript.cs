/*
 * Serializable NPC table whose seven element arrays (NPC rows, strings, barker strings, meshes,
 * icons, groups and service entries) are selected by the Type enum in GetAt.
 */
using UnityEngine;

[System.Serializable]
public class NpcTableScript : BaseTableObject 
{
    /// <summary>
    /// GetID shares the value 0 with Data; Max, at 7, is the count of tables.
    /// </summary>
    public enum Type
	{
		Data =0,
		String,
		Mesh,
		Icon,
		Barker,
		Group,
        Service, // Guide
		Max,
		// Name the callers use for the NPC rows.
		GetID = Data
	};

	public NpcTableElement[] m_pNpcData;
	public StringTableElement[] m_pNpcStringData;
	public StringTableElement[] m_pNpcBarkerData;

	//	NPC model list
	public MeshNameElement[] m_pNpcMeshData;

	//	Map icon list
	public IconElement[] m_pNpcIconData;

	public NpcGroupTableElement[] m_pNpcGroupData;

    public ServiceString[] m_pNpcServiceData;

	/// <summary>
	/// Unlike NanoTableScript.GetAt, each case compares the index with the array length, so a
	/// too-large index falls through to the log and returns null; a negative index still passes
	/// that test and throws.
	/// </summary>
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch(iTable)
		{
		case (int)Type.Data:	if(m_pNpcData.Length > iIndex)	return m_pNpcData[iIndex];	break;
		case (int)Type.String:	if(m_pNpcStringData.Length > iIndex)	return m_pNpcStringData[iIndex];	break;	
		case (int)Type.Mesh:	if(m_pNpcMeshData.Length > iIndex)	return m_pNpcMeshData[iIndex];	break;	
		case (int)Type.Icon:		if(m_pNpcIconData.Length > iIndex)	return m_pNpcIconData[iIndex];	break;	
		case (int)Type.Barker:		if(m_pNpcBarkerData.Length > iIndex)	return m_pNpcBarkerData[iIndex];	break;	
		case (int)Type.Group:		if(m_pNpcGroupData.Length > iIndex)	return m_pNpcGroupData[iIndex];	break;
        case (int)Type.Service:		if (m_pNpcServiceData.Length > iIndex)	return m_pNpcServiceData[iIndex];	break;
		}

		Debug.Log("cannot find table data [NpcTableScript : " + iTable + "]");
		return null;
	}
}
