using UnityEngine;

/// <summary>
/// Most enums here are two-state feature switches, where 0 means off or default and 1 means on.
/// </summary>
public enum eCombine
{
	eNone = 0,
	eUse = 1
}

public enum eSpecRamp
{
	eNone = 0,
	eUse = 1
}

public enum eUserSkill
{
	eNone = 0,
	eUse = 1
}

/// <summary>
/// Both members equal 20, so converting 20 back to a name cannot tell them apart.
/// </summary>
public enum eColorMax
{
	MAX_SKIN_COLOR = 20,
	MAX_HAIR_COLOR = 20
}

public enum eAttendanceEvent
{
	eNone = 0,
	eUse = 1
}

public enum eNewInv
{
	eNone = 0,
	eUse = 1
}

public enum eClimb
{
	eNone = 0,
	eUse = 1
}

public enum eQuickSlot
{
	eNone = 0,
	eQuick = 1
}

/// <summary>
/// LocalMax is 1, below KOREA at 2, so it is not the largest value.
/// </summary>
public enum eLocal
{
	US = 0,
	LocalMax = 1,
	KOREA = 2,
	/// <summary>
	/// The login reply's name for US, whose branch opens the server list.
	/// </summary>
	USA = US,
	// Regions the login, naming and shard code branch on; none is ever set (localized keeps US).
	CN = 3,
	SELECT = 4,
	UnitedState = 5,
	THAI = 6,
	eLangType_Net_North = 7,
	eLangType_Net_JP_Jpn = 8
}

public enum ePlayerInspect
{
	eNone = 0,
	eUse = 1
}

public enum eRanking
{
	eNone = 0,
	eUse = 1
}

public enum eItemCollection
{
	eNone = 0,
	eUse = 1
}

public enum ePVP
{
	eNone = 0,
	eUse = 1
}

public enum eSideJump
{
	eNone = 0,
	eUse = 1
}

public enum eUseCashItem
{
	eNone = 0,
	eUse = 1
}

public enum eBankHalf
{
	eBankHalfOff = 0,
	eBankHalfOn = 1
}

public enum eKorEnchant
{
	eNone = 0,
	eUse = 1
}

public enum eMacroChat
{
	eNone = 0,
	eUse = 1
}

public enum eExpBar
{
	eCircleType = 0,
	eBarType = 1
}

public enum eDisplayNameOption
{
	eHide = 0,
	eView = 1
}

public enum eDeathPenalty
{
	eNone = 0,
	eUse = 1
}

public enum eMonsterCard
{
	eNone = 0,
	eUse = 1
}

public enum eSkillTarget
{
	eNone = 0,
	eView = 1
}

public enum eWpnOverheat
{
    eNone = 0,
    eUse = 1,
    /// <summary>
    /// A third state alongside plain use.
    /// </summary>
    eUseOriginal = 2
}

public enum ePatchMode
{
	eParse = 0,
	eSavePatchFile = 1
}

public enum eJobMatchedWeapon
{
	eNone = 0,
	eUseJob = 1
}

public enum eNanoUI
{
    eNormal = 0,
    eAnimated = 1,
    eAnimatedAndSelectable = 2
}

public enum eChatWindowStyle
{
	eLarge = 0,
	eSmall = 1
}

public enum eWarpAwayEp
{
	eNormal = 0,
	eCancel = 1
}

public enum eLocalSysInOut
{
	eLocalSysOut = 0,
	eLocalSysIn = 1,
	/// <summary>
	/// Takes the next value, 2, which equals the number of members before it.
	/// </summary>
	eLocalSysMax
}

public enum eLevelExpansion
{
	eNone = 0,
	eUse = 1
}

public enum eXcomPos
{
	eAny = 0,
	eInDong = 1
}

public enum eAlarm
{
    eFullScreen = 0,
    eMinimap = 1
}

public enum eChatModify
{
    eNone = 0,
    eModifyType1 = 1
}
