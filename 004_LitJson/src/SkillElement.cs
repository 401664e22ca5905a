/*
 * One serializable skill row made of plain int fields, where four of the groups are int arrays
 * created with four entries.
 */
using System;

/// <summary>
/// One skill row. The value, drain and duration groups hold one entry per skill level (four).
/// </summary>
[Serializable]
public class SkillElement : BaseTableElement
{
	public int m_iSkillNumber;
	public int m_iSkillType;
	public int m_iEffectTarget;
	public int m_iEffectType;
	public int m_iTargetType;
	public int m_iValueA_Type;
	/// <summary>
	/// Each instance gets its own zero-filled four-entry array, so a row built in code and never
	/// filled reads 0 at every level, and index 4 or above throws.
	/// </summary>
	public int[] m_iValueA = new int[4];
	public int m_iValueB_Type;
	public int[] m_iValueB = new int[4];
	public int m_iValueC_Type;
	public int[] m_iValueC = new int[4];
	public int m_iEffectRange;
	public int m_iEffectAngle;
	public int m_iEffectArea;
	public int m_iCoolTime;
	public int m_iTargetNumber;
	public int m_iBatteryDrainType;
	public int[] m_iBatteryDrainUse = new int[4];
	public int m_iInitialTime;
	public int m_iDeleverTime;
	public int m_iDelayTime;
	public int[] m_iDurationTime = new int[4];
	public int m_iDBType;
	public int m_iEffect;
	public int m_iTargetEffect;
	public int m_iBuffEffect;
	public int m_iSound;
	public int m_iCoolType;
}
