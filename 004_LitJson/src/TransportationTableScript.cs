/*
 * Serializable rows for transport routes and for warp and broomstick locations with their strings.
 * A table object holds seven arrays and serves them through GetAt by table number.
 */
using System;
using UnityEngine;

[Serializable]
public class TransportationElement : BaseTableElement
{
	public int m_iVehicleID;
	public int m_iNPCID;
	public int m_iLocalString;
	public int m_iMoveType;
	public int m_iStartLocation;
	public int m_iEndLocation;
	public int m_iCost;
	public int m_iSpeed;
	public int m_iMesh;
	public int m_iSound;
	public int m_iRouteNum;
}

[Serializable]
public class TransportationStringElement : BaseTableElement
{
	public string m_pstrLocationName;
	public string m_pstrLocationInfo;
}

[Serializable]
public class TransportLocationElement : BaseTableElement
{
	public int m_iLocationID;
	public int m_iNPCID;
	public int m_iXpos;
	public int m_iYpos;
	public int m_iZpos;
	public int m_iIcon;
	public int m_iZone;
};

[Serializable]
public class TransportationTableScript : BaseTableObject
{
	/// <summary>
	/// Table numbers accepted by GetAt. Max only marks the count and has no array.
	/// </summary>
	public enum Type
	{
		Data = 0,
		Mesh,
        Warp,
       	WarpString,
		Broomstick,
		BroomstickString,
		TransIcon,
		Max
	}
	
    public MeshNameElement[]	m_pTransportationMeshData;
    public TransportationElement[] m_pTransportationData;

	public TransportLocationElement[]	m_pTransportationWarpLocation;
	public TransportationStringElement[] m_pTransportationWarpString;

	public TransportLocationElement[]	m_pBroomstickLocation;
	public TransportationStringElement[] m_pBroomstickString;
	public IconElement[]	m_pTransIcon;

	public override BaseTableElement GetAt(int iTable, int iIndex) 
	{
		// The table number is cast to Type, so callers must number tables in this enum's order: 4
		// selects broomstick locations and 6 the icons. An index outside the chosen array throws.
		switch((Type)iTable)
		{
		case Type.Data:					return m_pTransportationData[iIndex];
		case Type.Mesh:					return m_pTransportationMeshData[iIndex];
		case Type.Warp:					return m_pTransportationWarpLocation[iIndex];
		case Type.WarpString:			return m_pTransportationWarpString[iIndex];
		case Type.Broomstick:			return m_pBroomstickLocation[iIndex];
		case Type.BroomstickString:		return m_pBroomstickString[iIndex];
		case Type.TransIcon:			return m_pTransIcon[iIndex];
		}
		// Reached for numbers outside 0 to 6, including Max. The miss is logged and null is
		// returned.
		Debug.Log("cannot find table data [TransportationTableScript : " + iTable + "]");
		return null;
	}
}
