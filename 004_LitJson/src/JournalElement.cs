/*
 * Serializable row of six mission and task summary and description values, all defaulting to zero.
 */
using System;

[Serializable]
public class JournalElement : BaseTableElement
{
	public int m_iMissionSummary = 0;
    public int  m_iDetaileMissionDesc = 0;
    public int m_iMissionCompleteSummary = 0;
    public int m_iDetaileMissionCompleteSummary = 0;
    public int m_iTaskSummary = 0;
    public int m_iDetailedTaskDesc = 0;
}
