/// <summary>SkillElement.m_iSkillType: the recall skills (27 and 28, as cnOwnAvatarSkill reads them).</summary>
public enum eSkillType
{
	eST_BEAMPORTAL = 27,
	eST_RECALL_POINT = 28,
}
