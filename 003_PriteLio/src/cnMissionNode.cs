/*
 * Builds a two-level mission tree. A node that holds a MissionElement is a task. A node without
 * one groups task children in an ArrayList and takes its mission ID and group state from its first
 * child. Each node keeps a countdown measured in DateTime ticks, plus per-task remaining enemy and
 * item counts copied from its element. Children made through AddChild(MissionElement) get this
 * node as their parent, which IsFinalTask and GetFinalTask use to reach the last sibling.
 */
using System.Collections;
using CustomXDT.Tables;

public class cnMissionNode
{
    public cnMissionNode m_ParentMissionNode;

    public MissionElement m_MissionElement;

    /// <summary>
    /// Seconds left. It is -1 after Init and is otherwise refreshed only when UpdateRemainTime
    /// runs.
    /// </summary>
    public float m_fRemainTime;

    public float m_fStartedSystemTime;
    /// <summary>
    /// Start moment in DateTime ticks; the countdown is measured from this, while
    /// m_fStartedSystemTime is only recorded in this class.
    /// </summary>
    public long  m_lStartedSystemTime;


    public float m_fLifeTime;

    public int m_iMissionState;

    private ArrayList m_ChildMissionList    = new ArrayList();
    /// <summary>
    /// Three slots each, filled from the element's kill and item targets by Init.
    /// </summary>
    public int[] m_aiCurrentRemainEnemyNum = new int[3];
    public int[] m_aiCurrentRemainItemNum  = new int[3];

    public cnMissionNode()
    {
        Init();
    }

    private void Update()
    {
        m_fRemainTime = m_fLifeTime - ((System.DateTime.Now.Ticks - m_lStartedSystemTime) * 0.0000001f);
    }

    /// <summary>
    /// Copies the targets only if an element is already set. The constructor and
    /// AddChild(MissionElement) run Init before SetMe, so their counts stay 0 until Init runs
    /// again, for example through InitializeBeforeStart. Init also clears the timer fields and sets
    /// the state to 0.
    /// </summary>
    public void Init()
    {
        if(null != m_MissionElement)
        {
			Logger.Log("Task num : " + m_MissionElement.m_iHTaskID.ToString() + " init");

			for (int i=0; i<3; i++)
            {
                m_aiCurrentRemainEnemyNum[i] = m_MissionElement.m_iCSUNumToKill[i];
            }

            for (int i=0; i<3; i++)
            {
                m_aiCurrentRemainItemNum[i] = m_MissionElement.m_iCSUItemNumNeeded[i];
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                m_aiCurrentRemainEnemyNum[i] = 0;
            }

            for (int i = 0; i < 3; i++)
            {
                m_aiCurrentRemainItemNum[i] = 0;
            }
        }

        m_fRemainTime         = -1;
        m_fStartedSystemTime  = 0;
        m_fLifeTime           = 0;
        m_lStartedSystemTime  = 0;

        m_iMissionState  = 0;
    }

    public void InitializeBeforeStart()
    {
        Init();
    }

    public void SetRemainTime(float fLifeTime)
    {
        m_fRemainTime        = fLifeTime;
        m_fLifeTime          = fLifeTime;
        m_fStartedSystemTime = UnityEngine.Time.time;
        m_lStartedSystemTime = System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// A tick is 100 ns, so multiplying by 0.0000001 gives seconds. With a 30 s life and
    /// 120,000,000 ticks elapsed, 30 - 12 leaves 18. The result goes negative once the life is used
    /// up and is not clamped.
    /// </summary>
    public void UpdateRemainTime()
    {
        m_fRemainTime        = m_fLifeTime - ((System.DateTime.Now.Ticks - m_lStartedSystemTime) * 0.0000001f);
    }

    public int GetMissionState()
    {
        return m_iMissionState;
    }

    public void SetMissionState(int iState)
    {
        m_iMissionState = iState;
    }

    /// <summary>
    /// Treats the first child's state as the group's state, and returns -1 when there are no
    /// children or the first child has no element.
    /// </summary>
    public int GetMissionGroupState()
    {
        if (0 >= GetChildSize())
        {
            return -1;
        }

        cnMissionNode Node = GetChildByIndex(0);

        if (null == Node)
        {
            return -1;
        }

        if (null == Node.GetMe())
        {
            return -1;
        }

        return Node.GetMissionState();
    }

    /// <summary>
    /// Writes the state to each child that has an element, so later reads through
    /// GetMissionGroupState see it on the first child.
    /// </summary>
    public void SetMissionGroupState(int iState)
    {
        int iChildSize = GetChildSize();

        for(int i=0; i< iChildSize; i++)
        {
            cnMissionNode Node = GetChildByIndex(i);

            if (null != Node)
            {
                if (null != Node.GetMe())
                {
                    Node.SetMissionState(iState);
                }
            }
        }
    }

    /// <summary>
    /// Group nodes recurse into their first child, so the ID comes from the first task found down
    /// that chain, or is -1 at an empty group.
    /// </summary>
    public int GetMissionID()
    {
        // task node
        if (null != m_MissionElement)
        {
            return m_MissionElement.m_iHMissionID;
        }
        else
        {
            // mission node
            if (0 >= m_ChildMissionList.Count)
            {
                return -1;
            }

            return ((cnMissionNode)(m_ChildMissionList[0])).GetMissionID();
        }
    }

    public void SetParents(cnMissionNode Node)
    {
        m_ParentMissionNode = Node;
    }

    public cnMissionNode GetParents()
    {
        return m_ParentMissionNode;
    }

    public void SetMe(MissionElement Mission)
    {
        m_MissionElement = Mission;
    }

    public MissionElement GetMe()
    {
        return m_MissionElement;
    }

    public void AddChild(cnMissionNode Node)
    {
        m_ChildMissionList.Add(Node);
    }

    public void AddChild(MissionElement Node)
    {
        cnMissionNode ChildNode = new cnMissionNode();

        ChildNode.Init();
        ChildNode.SetMe(Node);
        ChildNode.SetParents(this);

        AddChild(ChildNode);
    }

    public cnMissionNode GetChildByIndex(int iIndex)
    {
        if(0 > iIndex || m_ChildMissionList.Count <= iIndex)
        {
            return null;
        }

        return (cnMissionNode)m_ChildMissionList[iIndex];
    }

    /// <summary>
    /// Walks the list from the end, so when two children share a task ID the later-added one is
    /// returned; returns null if none matches.
    /// </summary>
    public cnMissionNode GetChildByTaskID(int iTaskID)
    {
        int iChildSize = m_ChildMissionList.Count;

        while(0 < iChildSize--)
        {
            if(((cnMissionNode)m_ChildMissionList[iChildSize]).m_MissionElement.m_iHTaskID.Equals(iTaskID))
            {
                return (cnMissionNode)m_ChildMissionList[iChildSize];
            }
        }

        return null;
    }

    public int GetChildSize()
    {
        return m_ChildMissionList.Count;
    }

    public bool IsFinalTask()
    {
        cnMissionNode Parent = GetParents();

        if (null == Parent)
        {
            return false;
        }

        // The last sibling is the final task. The match is by task ID, so a sibling with the same
        // ID also counts.
        cnMissionNode FinalNode = Parent.GetChildByIndex(Parent.GetChildSize() - 1);

        if (null == FinalNode)
        {
            return false;
        }

        if (null == FinalNode.GetMe())
        {
            return false;
        }

        if (FinalNode.GetMe().m_iHTaskID.Equals(m_MissionElement.m_iHTaskID))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the parent's last child for a task node, or this node's own last child when it has
    /// no parent. With no children the index is -1 and GetChildByIndex yields null.
    /// </summary>
    public cnMissionNode GetFinalTask()
    {
        cnMissionNode Result = GetParents();

        if (null != Result)
        {
            return Result.GetChildByIndex(Result.GetChildSize() - 1);
        }

        return GetChildByIndex(GetChildSize() - 1);
    }
}
