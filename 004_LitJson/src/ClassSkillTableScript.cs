/*
 * Row types for class skills (skill data, buff, charging, condition, manager and string rows),
 * plus one container of eight arrays. Callers pass a Type id and an index to GetAt, which selects
 * the array by a switch and returns the row. The Type order does not follow the field order, so
 * the mapping is by name only.
 */
using UnityEngine;

[System.Serializable]
public class ClassSkilElement : BaseTableElement
{
	public int m_iSkillNumber;
	public int m_iSkillType;
	public int m_iEffectTarget;
	public int m_iEffectType;
	public int m_iTargetType;
	public int m_iValueA_Type;
	public int m_iValueB_Type;
	public int m_iValueC_Type;
	public int m_iEffectRange;
	public int m_iEffectAngle;
	public int m_iEffectArea;
	public int m_iCoolTime;
	public int m_iTargetNumber;
	public int m_iBatteryDrainType;
	public int m_iInitialTime;
	public int m_iDeleverTime;
	public int m_iDelayTime;
	public int m_iDBType;
	/// <summary>
	/// Hides BaseTableElement.m_iIcon, so a read through a base reference sees the base field, not
	/// this one.
	/// </summary>
	public int m_iIcon;
	public int m_iEffect;
	public int m_iTargetEffect;
	public int m_iBuffEffect;
	public int m_iSound;
	public int m_iCoolType;
	public int m_iClassType;
	public int m_iClassNum;
	public int m_iWpnType;
	public int m_iDisCharging;
	public int m_iPlusCharging;
	public int m_iMoveType;
	public int m_iMoveSpeed;
	public int m_iJumpPower;
	public int m_iSkillLevel;
	public int m_iAnimationTime;
	/// <summary>
	/// These five arrays start with four entries each. Serialized data can give them another
	/// length, so readers should check Length before indexing.
	/// </summary>
	public int[] m_iValueA = new int[4];
	public int[] m_iValueB = new int[4];
	public int[] m_iValueC = new int[4];
	public int[] m_iBatteryDrainUse = new int[4];
	public int[] m_iDurationTime = new int[4];
}

[System.Serializable]
public class ClassSkillBuffElement : BaseTableElement
{
	public int m_iBuffNumber;
	public int m_iBuffEffect;
	public int m_iBuffEffectInstant;
}

[System.Serializable]
public class ClassSkillChargingElement : BaseTableElement
{
	public int m_iMax;
	public int m_iStandard;
	public int m_fTickplus;
	public int m_fTickminus;
	public int m_iAttackplus;
	public int m_iDefensplus;
	public int m_iDeadline;
	public int m_iDeaddown;
}

[System.Serializable]
public class ClassSkillConditionElement : BaseTableElement
{
	public int m_iIndex;
	public int m_iBattleCondition;
	public int m_iMoveCondition;
	public int m_iJumpCondition;
}

[System.Serializable]
public class ClassSkillManagerElement : BaseTableElement
{
	public int m_iPriority;
	public int m_iSkillbutton;
	public int m_iSkillNumber;
	public int m_iConditionChar;
	public int m_iConditionSkill;
	public int m_iKeyMintime;
	public int m_iKeyMaxtime;
	public int m_iMotionSkipTime;
}

[System.Serializable]
public class ClassSkillString : BaseTableElement
{
	public string m_SkillName;
	public string m_ClassName;
	public string m_WpnName;
	public string m_skillAccount1;
	public string m_skillAccount2;
	public string m_animationName;
}

[System.Serializable]
public class ClassSkillTableScript : BaseTableObject
{
	/// <summary>
	/// Table ids by position: ClassSkillCharging is 0, ClassSkillTypeData is 2 and returns
	/// m_pSkillData, and ClassSkillBuff is 4. There is no Max value.
	/// </summary>
	public enum Type
	{
		ClassSkillCharging,
		ClassSkillManager,
		ClassSkillTypeData,
		ClassSkillString,
		ClassSkillBuff,
		ClassCondition,
		ClassSkillIconData,
		ClassSkillSound
	}

	public ClassSkillChargingElement[] m_pClassSkillChargingElement;
	public ClassSkillManagerElement[] m_pSkillManagerData;
	public ClassSkilElement[] m_pSkillData;
	public ClassSkillBuffElement[] m_pSkillBuffElement;
	public ClassSkillString[] m_pSkillString;
	public ClassSkillConditionElement[] m_pClassSkillCondition;
	public IconElement[] m_pSkillIconData;
	public SoundElement[] m_pSkillSound;

	/// <summary>
	/// Unlike the avatar and chat tables, an unknown table id returns null without logging, and
	/// iIndex is not range-checked.
	/// </summary>
	public override BaseTableElement GetAt (int iTable, int iIndex)
	{
		switch(iTable)
		{
		case (int)Type.ClassSkillCharging:
			return m_pClassSkillChargingElement[iIndex];

		case (int)Type.ClassSkillManager:
			return m_pSkillManagerData[iIndex];

		case (int)Type.ClassSkillTypeData:
			return m_pSkillData[iIndex];

		case (int)Type.ClassSkillString:
			return m_pSkillString[iIndex];

		case (int)Type.ClassSkillBuff:
			return m_pSkillBuffElement[iIndex];

		case (int)Type.ClassCondition:
			return m_pClassSkillCondition[iIndex];

		case (int)Type.ClassSkillIconData:
			return m_pSkillIconData[iIndex];

		case (int)Type.ClassSkillSound:
			return m_pSkillSound[iIndex];
		}

		return null;
	}
}
