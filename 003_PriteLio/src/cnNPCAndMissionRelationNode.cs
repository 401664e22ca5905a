/*
 * Keeps, for one NPC table ID, the missions that NPC grants and the missions it terminates, as two
 * lists of MissionElement objects. Each Add method first scans its list with the matching IsExist
 * method, so neither list holds two entries with the same task ID. Init sets the ID to -1 and
 * empties both lists.
 */
using System.Collections;

public class cnNPCAndMissionRelationNode
{
    public int m_iNPCTableID;
    public ArrayList m_GrantTaskList = new ArrayList();
    public ArrayList m_TerminateTaskList = new ArrayList();
    public void Init()
    {
        m_iNPCTableID = -1;
        m_GrantTaskList.Clear();
        m_TerminateTaskList.Clear();
    }
    public void SetNPCID(int iNPCTableID)
    {
        m_iNPCTableID = iNPCTableID;
    }
    public int GetNPCID()
    {
        return m_iNPCTableID;
    }
    public void AddGrantTaskID(MissionElement me)
    {
        // Duplicates are judged by m_iHTaskID only, so a different MissionElement with an already
        // listed task ID is dropped and the first entry is kept.
        if (IsExistGrantTask(me) == true) 
            return;
        m_GrantTaskList.Add(me);
    }
    public void AddTerminateTaskID(MissionElement me)
    {
        if (IsExistTerminateTask(me) == true) 
            return;
        m_TerminateTaskList.Add(me);
    }
    public bool IsExistGrantTask(MissionElement me)
    {
        for (int i = 0; i < m_GrantTaskList.Count; i++)
        {
            if (((MissionElement)m_GrantTaskList[i]).m_iHTaskID == me.m_iHTaskID)
                return true;
        }
        return false;
    }
    public bool IsExistTerminateTask(MissionElement me)
    {
        for (int i = 0; i < m_TerminateTaskList.Count; i++)
        {
            if (((MissionElement)m_TerminateTaskList[i]).m_iHTaskID == me.m_iHTaskID)
                return true;
        }
        return false;
    }
}
