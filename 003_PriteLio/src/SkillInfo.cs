/// <summary>SkillElement.m_iBatteryDrainType of a skill that drains while it is active (the wheel shows its cooldown dial).</summary>
public class SkillInfo
{
	public enum BatteryDrainType
	{
		Active = 2,
	}
}
