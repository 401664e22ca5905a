using UnityEngine;

/// <summary>
/// Most enums here are two-state feature switches, where 0 means off or default and 1 means on.
/// </summary>
public enum eCombine
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	eCombine_on = eUse,
	On = eUse,
	ON = eUse,
	eC_COMBINE = eUse,
	KOREA = eUse,
	KOR = eUse,
	ko = eUse,
	ACTIVE = eUse,
	Use = eUse,
	USE = eUse,
	enable = eUse,
	Enable = eUse,
	ENABLE = eUse,
	Enabled = eUse,
	ZZ = eUse,
	toggle = eUse,
	HERO = eUse
}

public enum eSpecRamp
{
	eNone = 0,
	eUse = 1,
	// A regional ramp that neither region preset picks.
	German = 2
}

public enum eUserSkill
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	Normal = eUse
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
	eUse = 1,
	// Other names the callers use for the same switch.
	ACTIVATED = eUse
}

public enum eNewInv
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	enable = eUse,
	NEWINV_ON = eUse,
	NEWINV_OFF = eNone
}

public enum eClimb
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	Normal = eUse
}

public enum eQuickSlot
{
	eNone = 0,
	eQuick = 1,
	// Other names the callers use for the same switch.
	On = eQuick,
	Normal = eQuick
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
	/// Other names of US (North America): the login reply's branch that opens the server list,
	/// the event scene's and the naming screen's US branches.
	/// </summary>
	USA = US,
	UnitedState = US,
	eLangType_Net_North = US,
	// Regions the login, naming and shard code branch on; none is ever set (localized keeps US).
	CN = 3,
	SELECT = 4,
	THAI = 6,
	eLangType_Net_JP_Jpn = 8,
	// Other names the callers use for US and KOREA, and a region no preset sets up.
	usLocal = US,
	us = US,
	eUs = US,
	ENG = US,
	ENGLISH = US,
	GLOBAL = US,
	Default = US,
	KOREAN = KOREA,
	ALL = 9
}

public enum ePlayerInspect
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	TYPE_NORMAL = eUse,
	Enabled = eUse,
	Everyone = eUse
}

public enum eRanking
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	ACTIVATED = eUse
}

public enum eItemCollection
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	ItemCollection_ON = eUse,
	CHECKSHOW = eUse,
	ACTIVATED = eUse
}

public enum ePVP
{
	eNone = 0,
	eUse = 1
}

public enum eSideJump
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	Normal = eUse
}

public enum eUseCashItem
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	On = eUse,
	Use = eUse,
	KRUBER = eUse
}

public enum eBankHalf
{
	eBankHalfOff = 0,
	eBankHalfOn = 1,
	// Other names the callers use for the same switch.
	USE = eBankHalfOn
}

public enum eKorEnchant
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	On = eUse,
	ON = eUse,
	KOREAN = eUse,
	KOR = eUse,
	ko = eUse,
	ACTIVE = eUse,
	Use = eUse,
	USE = eUse,
	enable = eUse,
	Enable = eUse,
	Enabled = eUse
}

public enum eMacroChat
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	WitchCraft = eUse,
	attack = eUse,
	ENABLE = eUse
}

public enum eExpBar
{
	eCircleType = 0,
	eBarType = 1,
	// Other names the callers use for the same switch.
	EXPBAR_TYPE_SHOW = eBarType,
	Type1 = eBarType,
	Flag = eBarType
}

public enum eDisplayNameOption
{
	eHide = 0,
	eView = 1
}

public enum eDeathPenalty
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	DISABLE = eNone
}

public enum eMonsterCard
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	enable = eUse
}

public enum eSkillTarget
{
	eNone = 0,
	eView = 1,
	// Other names the callers use for the same switch.
	On = eView
}

public enum eWpnOverheat
{
    eNone = 0,
    eUse = 1,
    /// <summary>
    /// A third state alongside plain use.
    /// </summary>
    eUseOriginal = 2,
	// Other names the callers use for the same switch.
	On = eUse,
	ENABLE = eUse,
	Flag = eUse,
	Off = eNone
}

public enum ePatchMode
{
	eParse = 0,
	eSavePatchFile = 1
}

public enum eJobMatchedWeapon
{
	eNone = 0,
	eUseJob = 1,
	// Other names the callers use for the same switch.
	On = eUseJob,
	ON = eUseJob,
	DefaultSword = eNone
}

public enum eNanoUI
{
    eNormal = 0,
    eAnimated = 1,
    eAnimatedAndSelectable = 2,
	// Other names the callers use for the same switch.
	Normal = eNormal,
	Cartoon = eAnimated,
	Full = eAnimatedAndSelectable
}

public enum eChatWindowStyle
{
	eLarge = 0,
	eSmall = 1,
	// Other names the callers use for the same switch.
	LargeChat = eLarge,
	ActiveCh = eLarge,
	eChatWindow_New = eLarge,
	eChatWindow_Classic = eSmall,
	Using_menus = eSmall
}

public enum eWarpAwayEp
{
	eNormal = 0,
	eCancel = 1,
	// Other names the callers use for the same switch.
	USE = eCancel
}

public enum eLocalSysInOut
{
	eLocalSysOut = 0,
	eLocalSysIn = 1,
	/// <summary>
	/// Takes the next value, 2, which equals the number of members before it.
	/// </summary>
	eLocalSysMax,
	// Other names the callers use for the same switch.
	In = eLocalSysIn,
	Disabled = eLocalSysOut
}

public enum eLevelExpansion
{
	eNone = 0,
	eUse = 1,
	// Other names the callers use for the same switch.
	Use = eUse,
	Enable = eUse,
	// The level cap before the expansion; World + 1 is the expanded world.
	V0 = eNone,
	World = eNone
}

public enum eXcomPos
{
	eAny = 0,
	eInDong = 1,
	// Other names the callers use for the same switch.
	OnlySameDong = eInDong
}

public enum eAlarm
{
    eFullScreen = 0,
    eMinimap = 1,
	// Other names the callers use for the same switch.
	ALARM_TYPE_USE = eMinimap
}

public enum eChatModify
{
    eNone = 0,
    eModifyType1 = 1,
	// Other names the callers use for the same switch.
	Used = eModifyType1,
	SEND_NANO_ALL_BUDDY = eModifyType1,
	Chat_Slingings_Arrows_Menus = eModifyType1
}
