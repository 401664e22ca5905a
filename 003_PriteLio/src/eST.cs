/// <summary>
/// What a nano power does (the skill table's m_iSkillType), as the virtual server answers it.
/// </summary>
public enum eST
{
	NONE = 0,
	ATTACK = 1,
	HEAL = 2,
}
