/*
 * Serializable table row of integer fields for a nano entry; m_iTune is the only array and is
 * initialised to three zeroes, while every other member is a plain int.
 */
using System;

[Serializable]
public class NanoElement : BaseTableElement {
	public int m_iNanoNumber;

	public int m_iNanoName;
	public int m_iComment;
	public int m_iNanoBattery1;
	public int m_iNanoBattery2;
	public int m_iNanoBattery3;
	public int m_iNanoDrain;
	public int m_iBatteryRecharge;
	public int m_iStyle;
	public int m_iNanoSet;

	public int[] m_iTune = new int[3];

	public int m_iPower;
	public int m_iAccuracy;
	public int m_iProtection;
	public int m_iDodge;				
	
	public int m_iNeedQItemID;
	public int m_iNeedFusionMatterCnt;
		
	public int m_iMesh;
	public int m_iIcon1;
	public int m_iEffect1;
	public int m_iSound;

	public int m_iNanoGroup;
	public int m_iNanoLevel;
}
