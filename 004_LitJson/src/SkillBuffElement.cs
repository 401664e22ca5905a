/*
 * One serializable row of buff data made of five plain int fields.
 */
using System;

[Serializable]
public class SkillBuffElement : BaseTableElement
{
	public int m_iBuffNumber;
	public int m_iBuffEffect;
	public int m_iBuffEffectInstant;
	public int m_iBuffIcon;
	public int m_iBuffCashIcon;
}
