/// <summary>
/// Character time buffs, by the row of the skill table's buff data (table 12, sub-table 1) that
/// describes each. The buff icon pairs each with a bit of the condition flags; the ID is that bit's
/// index plus one (bit 0, 1: faster movement; bit 7, 128: slower movement; ...).
/// </summary>
public enum eCharStatusTimeBuffID
{
	eCSTB_UpMoveSpeed = 1,
	eCSTB_UpJumpHeight = 3,
	eCSTB_UpStealth = 4,
	eCSTB_Phoenix = 5,
	eCSTB_ProtectBattery = 6,
	eCSTB_ProtectInfection = 7,
	eCSTB_DnMoveSpeed = 8,
	eCSTB_DnAttackSpeed = 9,
	eCSTB_Stun = 10,
	eCSTB_Sleep = 11,
	eCSTB_MiniMapEnemy = 13,
	eCSTB_MiniMapTresure = 14,
	eCSTB_RewardBlob = 15,
	eCSTB_RewardCash = 16,
	eCSTB_Infection = 17,
	eCSTB_Freedom = 18,
	eCSTB_BoundingBall = 19,
	eCSTB_Invulnerable = 20,
	eCSTB_StimPakSlot1 = 21,
	eCSTB_StimPakSlot2 = 22,
	eCSTB_StimPakSlot3 = 23,
	eCSTB_Heal = 24,
}
