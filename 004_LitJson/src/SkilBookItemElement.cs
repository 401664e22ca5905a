using System;

/// <summary>
/// One skill book item; the item columns come from BaseTableElement.
/// </summary>
[Serializable]
public class SkilBookItemElement : BaseTableElement
{
	public int m_iClassNumber;
	public int m_iMinLevel;
	public int m_iSkillPrev;
	public int m_iSkillLearn;
	public int m_iPrecedeSkill;
}
