/*
 * One serializable row of shiny data, all plain int fields, that ShinyTableScript returns from its
 * Data table.
 */
using System;

[Serializable]
public class ShinyElement : BaseTableElement
{
	public int m_iShinyID;
	public int m_iShinyName;
	public int m_iRegenTime;
	public int m_iDropNumber;
	public int m_iSkillNumber;
	public int m_iDurationTime;
	public int m_iMesh;
	public int m_iExinctionEffect;
	public int m_iGetEffect;
}
