/*
 * Two serialized row tables, avatar status rows and per-level grow rows, sit behind one lookup.
 * GetAt turns a table id from the Type enum into the matching array and returns the row at the
 * given index. Any other id is logged and gives null. Neither element type adds a field that
 * BaseTableElement already has, so every inherited value keeps the base constructor's default.
 */
using UnityEngine;

[System.Serializable]
public class AvatarElement : BaseTableElement
{
	public int m_iPower;
	public int m_iAccuracy;
	public int m_iProtection;
	public int m_iDodge;
	public int m_iRunSpeed;
	public int m_iSwimSpeed;
	public int m_iJumpHeight;
	public int m_iJumpDistance;
	public int m_iViewAngle;
	public int m_iViewDistance;
    public int m_iAtkRange;
    public int m_iAtkAngle;
    public int m_iEffectArea;
    public int m_iTargetMode;
    public int m_iTargetNumber;
    public int m_iInitialTime;
    public int m_iDeliverTime;
    public int m_iDelayTime;
    public int m_iDurationTime;
    public int m_iBonusUp;
}

[System.Serializable]
public class AvatarGrowElement : BaseTableElement
{
	public int m_iLevel;
	public int m_iHpUp;
	public int m_iMaxHP;
	public int m_iAccuracy;
	public int m_iDodge;
	public int m_iPower;
	public int m_iProtection;
	public int m_iReqBlob_NanoCreate;
	public int m_iReqBlob_NanoTune;
	public int m_iFMLimit;
	public int m_iMobFM;
	public int m_iNanoQuestTaskID;
	public int m_iNanoID;
	public int m_iBonusFM;
	public int m_iDeathFM;
}

[System.Serializable]
public class AvatarTableScript : BaseTableObject
{
    public enum Type
    {
		Status,
		Grow,
        Max,
		// Names the callers use for the grow table.
		AvatarGrow = Grow,
		REQBLOB_NANO_CREATE = Grow
    }

    public AvatarElement[] m_pAvatarData;
	public AvatarGrowElement[] m_pAvatarGrowData;

	/// <summary>
	/// Only the table id is checked. iIndex must lie within the chosen array, because an
	/// out-of-range index throws IndexOutOfRangeException instead of returning null.
	/// </summary>
	public override BaseTableElement GetAt (int iTable, int iIndex)
	{
		if(iTable == (int)Type.Status)
		{
			return m_pAvatarData[iIndex];
		}
		else if(iTable == (int)Type.Grow)
		{
			return m_pAvatarGrowData[iIndex];
		}

        Debug.Log("cannot find table data [AvatarTableScript : " + iTable.ToString() + "]");
		
		return null;
	}
}
