/// <summary>
/// Cool-time slots of GameCondition, numbered as the client uses them: 0/1 the main and sub
/// weapon, 3 the jump, 4 the wall jump, 5 the weapon change, 6..8 the nano slots, 9 the area
/// tick, 10 the vehicle, 11 the EP sync, 12 the warp away; 2, 13 and 14 the overheat and
/// rescue timers. InitCoolTime gives the fixed ones their lengths by these names.
/// </summary>
public enum ECoolTimeType
{
	ECoolTimeType_Skill = 0,
	ECoolTimeType_Potion = 1,
	ECoolTimeType_Etc = 3,
	ECoolTimeType_CrystalField = 4,
	ECoolTimeType_RuneSocket = 5,
	ECoolTimeType_FieldSkill = 9,
	ECoolTimeType_RideSkill = 10,
	ECoolTimeType_FieldSkillWithoutGlobal = 11,
	ECoolTimeType_FieldSkillWithoutGlobal2 = 12,
	ECoolTimeType_MAX = 15
}
