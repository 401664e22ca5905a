/// <summary>
/// NanoCom's names for its message kinds, as cnNanoMessage.NanoComType numbers them: trade and
/// buddy invitations, the recall point, skill notices, NPC and nano messages, other notices, and
/// from NPCGROUP_INVITE (yes/no) on the prompts that wait for an answer.
/// </summary>
public enum NanoComType
{
	TRADE_INVITE = cnNanoMessage.NanoComType.eBtn_TradeDecline,
	BUDDY_INVITE = cnNanoMessage.NanoComType.eBtn_BuddyDecline,
	WARP_USE_POINT = cnNanoMessage.NanoComType.eBtn_RecallPoint,
	MISSION_WARP = cnNanoMessage.NanoComType.eBtn_Etc,
	DATA_RECV = cnNanoMessage.NanoComType.eBtn_Npc,
	MISSION_INFO = cnNanoMessage.NanoComType.eBtn_Nano,
	NPCGROUP_INVITE = cnNanoMessage.NanoComType.eBtn_YesNo,
	SKILL_TIME = cnNanoMessage.NanoComType.eBtn_Skill,
}
