/// <summary>
/// The attack code's names for the table and protocol numbers the rest of the client writes as
/// plain numbers (cnOwnAvatarSkill, NpcContainer, GameFrame's packet handlers, PrintName).
/// </summary>
public static class AtavismDefines
{
	/// <summary>NPC table team / Status.iTeam: 1 is the players' side.</summary>
	public enum eTeam { TEAM_PLAYER = 1 }

	/// <summary>Weapon target modes (eWeaponTargetMode): the sniper rifle and the ranged melee weapon.</summary>
	public enum eModeWeapon { MODEWEAPON_RANGEMELEE = eWeaponTargetMode.Melee, MODEWEAPON_RIFLE = eWeaponTargetMode.Sniper }

	/// <summary>PrintName combat icons 2..4 (0 and 1 are the first and further targets).</summary>
	public enum eNPCIcon { PRINTNAME_PLAYER = 2, PRINTNAME_NPCTALK = 3, PRINTNAME_USABLE = 4 }

	/// <summary>Status.iTimeBuffCondition values that hold the avatar still.</summary>
	public enum eBuff { TIMEBUFFCONDITION_STUN = Status.TimeBuff.Stun, TIMEBUFFCONDITION_FREEZE = Status.TimeBuff.Sleep }

	public enum eReceiveCode { EC_INVEN_SLOT0 = 0, EC_INVEN_SLOT7 = 7 }

	/// <summary>Item table requirements: 0 is anyone.</summary>
	public enum eReqSex { REQSEX_ANY = 0 }
	public enum eMentor { MENTOR_ANY = 0 }
	public enum eGender { GENDER_MALE = 1 }

	/// <summary>The game frame mode an NPC talk opens (NpcIconMode).</summary>
	public enum eGUIState { Continue_Talk = 10 }

	/// <summary>Status special-state bit that keeps a target out of reach.</summary>
	public enum eSpecialState { PACKETSPECIALSTATE_NOATTACK_ENABLE = 4 }

	/// <summary>The attack packets' character type (eCT): 1 a player, 2 an NPC.</summary>
	public enum eCharType { CHAR_PC = 1, CHAR_NPC = 2 }

	public enum ItemEffect { VISUAL_NONE = 0, VISUAL_BULLET = 1 }

	/// <summary>A nano skill's bullet id when it fires none.</summary>
	public enum NanoEffect { Nano_None = -1 }

	/// <summary>Skill table numbers as cnOwnAvatarSkill reads them.</summary>
	public enum eSkillDrainType { SKILL_DRAIN_DELAYED = 1 }
	public enum eSkillEffectType { SKILLEFFECT_TYPE_INSTANT = 1 }
	public enum eSkillTargetType { SKILLTARGET_TYPE_MOB = 1, SKILLTARGET_TYPE_PC = 2, SKILLTARGET_TYPE_NONE = 3 }
	public enum eSkillEffectTarget
	{
		SKILLTARGET_TARGET_ONE = 1,
		SKILLTARGET_TARGET_ME = 2,
		SKILLTARGET_TARGET_CONE_MOB = 3,
		SKILLTARGET_TARGET_ALL = 4,
		SKILLTARGET_AROUND_OWNER = 5,
		SKILLTARGET_AROUND_TARGET = 6
	}
	public enum eSkillSpecialTYPE { SKILL_SPECIAL_TYPE_MOVEBOOST = 29 }

	/// <summary>First nano-slot bit of the skill condition flags (slot 1 at 21).</summary>
	public enum eSkillCondition { SKILLCONDITION_SN1 = 21 }

	/// <summary>Status.iType of another player, the one PvP targets.</summary>
	public enum eType { TYPE_PVP = AvatarType.eOTHERUSER }
}
