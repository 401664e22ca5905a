/// <summary>Status.iSkillconditionBitFlag bit of the self-revive (phoenix) power.</summary>
public enum eCSkillEtc
{
	eCSkillETC_ALWAYS_RESURRECTION_SELF = 0x200000,
}
