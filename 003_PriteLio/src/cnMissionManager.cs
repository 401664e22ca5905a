using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Manager 12: the player's missions. The mission table is kept as a tree, one node per mission
/// with its tasks as children in table order; the missions in play are held by their current task
/// node, the cleared ones by their final task node. The journal (mode 7), the NPC dialog (mode
/// 10), NanoCom, the world map, e-mail and enchanting read it; the server's task replies reach it
/// through GameFrame.
/// </summary>
public class cnMissionManager : MonoBehaviour
{
	public static string OwnName = "cnMissionManager";

	private static cnMissionManager instance;

	public MissionTableScript missionscript;

	public ArrayList m_ActivateMissionList = new ArrayList();

	public ArrayList m_CompleteMissionList = new ArrayList();

	/// <summary>The task shown in the NanoCom objective box.</summary>
	public cnMissionNode SelectMissionTask;

	/// <summary>Repeat missions cleared in the current period, one bit per repeat flag (flag n is bit n - 1).</summary>
	public long[] m_iRepeatQuestFlag = new long[0];

	private Hashtable missionTree = new Hashtable();

	private Hashtable taskNodes = new Hashtable();

	private Hashtable npcRelations = new Hashtable();

	public delegate void ManagerFunc(CnEvent myEvent);

	private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)MissionManagerElement.ElementType.Max];

	public static cnMissionManager Instance()
	{
		return instance;
	}

	private void Awake()
	{
		instance = this;
		transform.name = OwnName;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetPlayMissionArray] = ReceivePlayMissionArray;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetClearMissionArray] = ReceiveClearMissionArray;
		arrayCallFunc[(int)MissionManagerElement.ElementType.QuestNpcDead] = ReceiveQuestNpcDead;
		arrayCallFunc[(int)MissionManagerElement.ElementType.QuestItem] = ReceiveQuestItem;
		arrayCallFunc[(int)MissionManagerElement.ElementType.KillQuestNpc] = ReceiveKillQuestNpc;
		arrayCallFunc[(int)MissionManagerElement.ElementType.StartTask] = ReceiveStartTask;
		arrayCallFunc[(int)MissionManagerElement.ElementType.SearchPlayMission] = ReceiveSearchPlayMission;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetNPCAndMissionRelation] = ReceiveNPCAndMissionRelation;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetTaskProgress] = ReceiveTaskProgress;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetValidTask] = ReceiveValidTask;
		arrayCallFunc[(int)MissionManagerElement.ElementType.CompleteTask] = ReceiveCompleteTask;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetMissionProgress] = ReceiveMissionProgress;
		arrayCallFunc[(int)MissionManagerElement.ElementType.SearchMission] = ReceiveSearchMission;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetSelectMission] = ReceiveGetSelectMission;
		arrayCallFunc[(int)MissionManagerElement.ElementType.SelectMission] = ReceiveSelectMission;
		arrayCallFunc[(int)MissionManagerElement.ElementType.NanoGet] = ReceiveNanoGet;
		arrayCallFunc[(int)MissionManagerElement.ElementType.NpcGroupKick] = ReceiveNpcGroupKick;
		arrayCallFunc[(int)MissionManagerElement.ElementType.TaskStartSucc] = ReceiveTaskStartSucc;
		arrayCallFunc[(int)MissionManagerElement.ElementType.TaskStartFail] = ReceiveTaskFail;
		arrayCallFunc[(int)MissionManagerElement.ElementType.TaskEndSucc] = ReceiveTaskEndSucc;
		arrayCallFunc[(int)MissionManagerElement.ElementType.TaskEndFail] = ReceiveTaskFail;
		arrayCallFunc[(int)MissionManagerElement.ElementType.TaskStopSucc] = ReceiveTaskStopSucc;
		arrayCallFunc[(int)MissionManagerElement.ElementType.TaskStopFail] = ReceiveTaskFail;
		arrayCallFunc[(int)MissionManagerElement.ElementType.NanoUpDone] = ReceiveNanoUpDone;
		arrayCallFunc[(int)MissionManagerElement.ElementType.LeaveInstance] = ReceiveLeaveInstance;
		arrayCallFunc[(int)MissionManagerElement.ElementType.GetTrackedMission] = ReceiveGetSelectMission;
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		arrayCallFunc[myEvent.FuncNumber](myEvent);
	}

	/// <summary>
	/// GlobalManager's LoadAssets: builds the mission tree and the NPC relations from table 7.
	/// </summary>
	public void LoadAssets()
	{
		missionscript = (MissionTableScript)TableContainer.GetTable(7);
		missionTree.Clear();
		taskNodes.Clear();
		npcRelations.Clear();
		if (missionscript == null || missionscript.m_pMissionData == null)
			return;
		foreach (MissionElement me in missionscript.m_pMissionData)
		{
			if (me == null || me.m_iHTaskID <= 0)
				continue;
			cnMissionNode root = missionTree[me.m_iHMissionID] as cnMissionNode;
			if (root == null)
			{
				root = new cnMissionNode();
				missionTree[me.m_iHMissionID] = root;
			}
			root.AddChild(me);
			taskNodes[me.m_iHTaskID] = root.GetChildByIndex(root.GetChildSize() - 1);
			Relation(me.m_iHNPCID).AddGrantTaskID(me);
			Relation(me.m_iHTerminatorNPCID).AddTerminateTaskID(me);
		}
	}

	private cnNPCAndMissionRelationNode Relation(int iNPCTableID)
	{
		cnNPCAndMissionRelationNode node = npcRelations[iNPCTableID] as cnNPCAndMissionRelationNode;
		if (node == null)
		{
			node = new cnNPCAndMissionRelationNode();
			node.Init();
			node.SetNPCID(iNPCTableID);
			npcRelations[iNPCTableID] = node;
		}
		return node;
	}

	private cnMissionNode TaskNode(int iTaskID)
	{
		return taskNodes[iTaskID] as cnMissionNode;
	}

	private cnMissionNode ActiveByMission(int iMissionID)
	{
		foreach (cnMissionNode node in m_ActivateMissionList)
		{
			if (node.GetMissionID() == iMissionID)
				return node;
		}
		return null;
	}

	private cnMissionNode ActiveByTask(int iTaskID)
	{
		foreach (cnMissionNode node in m_ActivateMissionList)
		{
			if (node.GetMe().m_iHTaskID == iTaskID)
				return node;
		}
		return null;
	}

	public bool IsMissionCleared(int iMissionID)
	{
		foreach (cnMissionNode node in m_CompleteMissionList)
		{
			if (node.GetMissionID() == iMissionID)
				return true;
		}
		return false;
	}

	public bool IsTaskActive(int iTaskID)
	{
		return ActiveByTask(iTaskID) != null;
	}

	/// <summary>
	/// A mission can be taken from its first task when it is neither in play nor cleared; a repeat
	/// mission is cleared only while its repeat flag is set for the period.
	/// </summary>
	public bool IsMissionAvailable(MissionElement me)
	{
		cnMissionNode root = missionTree[me.m_iHMissionID] as cnMissionNode;
		if (root == null || root.GetChildByIndex(0).GetMe() != me)
			return false;
		if (ActiveByMission(me.m_iHMissionID) != null)
			return false;
		if (me.m_iRepeatflag > 0)
			return !IsRepeatFlagSet(me.m_iRepeatflag);
		return !IsMissionCleared(me.m_iHMissionID);
	}

	private bool IsRepeatFlagSet(int iRepeatFlag)
	{
		int word = (iRepeatFlag - 1) / 64;
		return word < m_iRepeatQuestFlag.Length && (m_iRepeatQuestFlag[word] & (1L << ((iRepeatFlag - 1) % 64))) != 0;
	}

	public void SetRepeatQuestFlags(long[] aFlags)
	{
		m_iRepeatQuestFlag = (long[])aFlags.Clone();
	}

	/// <summary>The enter reply's quest flags (mission n is bit n - 1): each cleared mission of the table is held by its final task.</summary>
	public void SetQuestFlags(long[] aFlags)
	{
		foreach (DictionaryEntry mission in missionTree)
		{
			int bit = (int)mission.Key - 1;
			cnMissionNode root = (cnMissionNode)mission.Value;
			if (bit >= 0 && bit / 64 < aFlags.Length && (aFlags[bit / 64] & (1L << (bit % 64))) != 0)
				m_CompleteMissionList.Add(root.GetChildByIndex(root.GetChildSize() - 1));
		}
	}

	/// <summary>The enter reply's running quests: each task in play is back in play, less the kills the server counted for it.</summary>
	public void SetRunningQuests(sRunningQuest[] aQuests)
	{
		foreach (sRunningQuest quest in aQuests)
		{
			cnMissionNode node = TaskNode(quest.m_aCurrTaskID);
			if (node == null)
				continue;
			StartTask(node);
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					if (quest.m_aKillNPCID[j] > 0 && node.GetMe().m_iCSUEnemyID[i] == quest.m_aKillNPCID[j])
						node.m_aiCurrentRemainEnemyNum[i] = Mathf.Max(0, node.m_aiCurrentRemainEnemyNum[i] - quest.m_aKillNPCCount[j]);
				}
			}
		}
	}

	private void ReceivePlayMissionArray(CnEvent myEvent)
	{
		myEvent[0] = m_ActivateMissionList;
	}

	private void ReceiveClearMissionArray(CnEvent myEvent)
	{
		myEvent[0] = m_CompleteMissionList;
	}

	/// <summary>
	/// [0] an NPC the player felled: when a task in play hunts its type, the server is asked to count the kill
	/// (the request's fixed part followed by the NPC's id); its reply counts it down.
	/// </summary>
	private void ReceiveQuestNpcDead(CnEvent myEvent)
	{
		Status status = ((Transform)myEvent[0]).GetComponent(typeof(Status)) as Status;
		foreach (cnMissionNode node in m_ActivateMissionList)
		{
			for (int i = 0; i < 3; i++)
			{
				if (node.GetMe().m_iCSUEnemyID[i] == status.iTableID && node.m_aiCurrentRemainEnemyNum[i] > 0)
				{
					int size = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_KILL_QUEST_NPCs));
					csSocketData packet = new csSocketData();
					packet.InitPacket(size + 4, (int)PACKET_ID.P_CL2FE_REQ_PC_KILL_QUEST_NPCs);
					packet.SetStruct(default(sP_CL2FE_REQ_PC_KILL_QUEST_NPCs), 0);
					packet.SetStruct(status.iID, size);
					CnEvent.SendEvent(new CnEvent(GameSystem.CONNECT_EVENT, GameSystem.CONNECT_EVENT_SEND_SOCKET) { [0] = packet });
					return;
				}
			}
		}
	}

	/// <summary>A quest item came in: each task in play that asks for it needs one less.</summary>
	private void ReceiveQuestItem(CnEvent myEvent)
	{
		int iItemID = (int)myEvent[0];
		foreach (cnMissionNode node in m_ActivateMissionList)
		{
			for (int i = 0; i < 3; i++)
			{
				if (node.GetMe().m_iCSUItemID[i] == iItemID && node.m_aiCurrentRemainItemNum[i] > 0)
					node.m_aiCurrentRemainItemNum[i]--;
			}
		}
		EndMetTasks();
	}

	/// <summary>A quest NPC was killed: each task in play that hunts its type needs one less.</summary>
	private void ReceiveKillQuestNpc(CnEvent myEvent)
	{
		int iNPCType = (int)myEvent[0];
		foreach (cnMissionNode node in m_ActivateMissionList)
		{
			for (int i = 0; i < 3; i++)
			{
				if (node.GetMe().m_iCSUEnemyID[i] == iNPCType && node.m_aiCurrentRemainEnemyNum[i] > 0)
					node.m_aiCurrentRemainEnemyNum[i]--;
			}
		}
		EndMetTasks();
	}

	/// <summary>
	/// A task in play with no NPC to hand it in to (no NPC's menu lists it) asks the server to end it as soon
	/// as nothing is left to kill or collect.
	/// </summary>
	private void EndMetTasks()
	{
		foreach (cnMissionNode node in m_ActivateMissionList.ToArray())
		{
			if (node.GetMe().m_iHTerminatorNPCID == 0 && ConditionsMet(node))
				RequestEnd(node.GetMe().m_iHTaskID, 0);
		}
	}

	/// <summary>Nothing is left to kill or collect for the task.</summary>
	private static bool ConditionsMet(cnMissionNode node)
	{
		for (int i = 0; i < 3; i++)
		{
			if (node.m_aiCurrentRemainEnemyNum[i] > 0 || node.m_aiCurrentRemainItemNum[i] > 0)
				return false;
		}
		return true;
	}

	/// <summary>The in-world id of the NPC with this table id, or 0 when it is not near.</summary>
	private static int NpcID(int iNPCTableID)
	{
		CnEvent cnEvent = new CnEvent(4, 3);
		cnEvent[0] = iNPCTableID;
		CnEvent.SendEvent(cnEvent);
		Transform npc = cnEvent[0] as Transform;
		Status status = npc ? npc.GetComponent(typeof(Status)) as Status : null;
		return status != null ? status.iID : 0;
	}

	/// <summary>[0] task, [1] the giving NPC's table id: asks the server to start the task.</summary>
	private void ReceiveStartTask(CnEvent myEvent)
	{
		RequestStart((int)myEvent[0]);
	}

	private static void RequestStart(int iTaskNum)
	{
		sP_CL2FE_REQ_PC_TASK_START pData = default(sP_CL2FE_REQ_PC_TASK_START);
		pData.iTaskNum = iTaskNum;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TASK_START)), 318767115, pData);
	}

	/// <summary>[0] task, [1] the terminating NPC's table id: asks the server to end the task.</summary>
	private void ReceiveCompleteTask(CnEvent myEvent)
	{
		RequestEnd((int)myEvent[0], (int)myEvent[1]);
	}

	private static void RequestEnd(int iTaskNum, int iNPCTableID)
	{
		sP_CL2FE_REQ_PC_TASK_END pData = default(sP_CL2FE_REQ_PC_TASK_END);
		pData.iTaskNum = iTaskNum;
		pData.iNPC_ID = NpcID(iNPCTableID);
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TASK_END)), 318767116, pData);
	}

	private void ReceiveSearchPlayMission(CnEvent myEvent)
	{
		myEvent[0] = TaskNode((int)myEvent[0]);
	}

	private void ReceiveNPCAndMissionRelation(CnEvent myEvent)
	{
		myEvent[0] = Relation((int)myEvent[0]);
	}

	/// <summary>A mission's progress, asked through one of its tasks.</summary>
	private void ReceiveMissionProgress(CnEvent myEvent)
	{
		cnMissionNode node = TaskNode((int)myEvent[0]);
		eMissionProgress progress = eMissionProgress.eMissionProgress_None;
		if (node != null)
		{
			MissionElement me = node.GetMe();
			if (ActiveByMission(me.m_iHMissionID) != null)
				progress = eMissionProgress.eMissionProgress_Progress;
			else if (!IsMissionAvailable(node.GetParents().GetChildByIndex(0).GetMe()))
				progress = eMissionProgress.eMissionProgress_Completed;
		}
		myEvent[0] = (int)progress;
	}

	/// <summary>A task's progress: met when it is in play and nothing is left to kill or collect.</summary>
	private void ReceiveTaskProgress(CnEvent myEvent)
	{
		cnMissionNode node = ActiveByTask((int)myEvent[0]);
		eMissionProgress progress = eMissionProgress.eMissionProgress_None;
		if (node != null)
			progress = ConditionsMet(node) ? eMissionProgress.eMissionProgress_ConditionCompleted : eMissionProgress.eMissionProgress_Progress;
		myEvent[0] = (int)progress;
	}

	private void ReceiveValidTask(CnEvent myEvent)
	{
		myEvent[0] = IsTaskActive((int)myEvent[0]);
	}

	/// <summary>[0] mission: the mission's node in the table (in play or offered), or null.</summary>
	private void ReceiveSearchMission(CnEvent myEvent)
	{
		myEvent[0] = missionTree[(int)myEvent[0]] as cnMissionNode;
	}

	private void ReceiveGetSelectMission(CnEvent myEvent)
	{
		myEvent[0] = SelectMissionTask;
	}

	private void ReceiveSelectMission(CnEvent myEvent)
	{
		SelectMissionTask = ActiveByMission((int)myEvent[0]);
	}

	/// <summary>A nano was made for the player (NANO_CREATE_SUCC): the nano missions in play (type 2), which lead to one, are cleared.</summary>
	private void ReceiveNanoGet(CnEvent myEvent)
	{
		foreach (cnMissionNode node in m_ActivateMissionList.ToArray())
		{
			if (node.GetMe().m_iHMissionType == 2)
			{
				Drop(node);
				m_CompleteMissionList.Add(node);
			}
		}
	}

	/// <summary>[0] the NPC type the group lost (cnGroupManager): the tasks in play escorting it fail and leave play.</summary>
	private void ReceiveNpcGroupKick(CnEvent myEvent)
	{
		int iNPCType = (int)myEvent[0];
		foreach (cnMissionNode node in m_ActivateMissionList.ToArray())
		{
			if (node.GetMe().m_iCSUDEFNPCID == iNPCType)
				Drop(node);
		}
	}

	/// <summary>
	/// The nano made on its own (not by a staff level-up run): free tuning (mode 22) shows the nano the player's level
	/// brings (the avatar table's nano of the level) and lets a power be picked for it.
	/// </summary>
	private void ReceiveNanoUpDone(CnEvent myEvent)
	{
		Status status = UserContainer.GetPlayer().GetComponent(typeof(Status)) as Status;
		AvatarGrowElement grow = (AvatarGrowElement)TableContainer.GetTableData((int)TableContainer.TableObject.AvatarTable, (int)AvatarTableScript.Type.AvatarGrow, status.iLevel);
		CnEvent.SendEvent(new CnEvent(2, 0)
		{
			[0] = 22
		});
		CnEvent.SendEvent(new CnEvent(2, 4, 0)
		{
			[0] = 22,
			[1] = grow.m_iNanoID
		});
	}

	/// <summary>The player left an instance map: the tasks in play that need an instance leave play.</summary>
	private void ReceiveLeaveInstance(CnEvent myEvent)
	{
		foreach (cnMissionNode node in m_ActivateMissionList.ToArray())
		{
			if (node.GetMe().m_iRequireInstanceID > 0)
				Drop(node);
		}
	}

	/// <summary>The task leaves play; the tracked one moves to the first left.</summary>
	private void Drop(cnMissionNode node)
	{
		m_ActivateMissionList.Remove(node);
		if (SelectMissionTask == node)
			SelectMissionTask = m_ActivateMissionList.Count > 0 ? (cnMissionNode)m_ActivateMissionList[0] : null;
	}

	private void ReceiveTaskFail(CnEvent myEvent)
	{
		Logger.LogWarning("cnMissionManager task request failed, event " + myEvent.FuncNumber);
	}

	/// <summary>The task is under way: it replaces its mission's earlier task in play, with its timer.</summary>
	private void ReceiveTaskStartSucc(CnEvent myEvent)
	{
		sP_FE2CL_REP_PC_TASK_START_SUCC rep = (sP_FE2CL_REP_PC_TASK_START_SUCC)myEvent[0];
		StartTask(TaskNode(rep.iTaskNum));
	}

	private void StartTask(cnMissionNode node)
	{
		if (node == null)
			return;
		cnMissionNode old = ActiveByMission(node.GetMissionID());
		if (old != null)
			m_ActivateMissionList.Remove(old);
		node.InitializeBeforeStart();
		if (node.GetMe().m_iSTGrantTimer > 0)
			node.SetRemainTime(node.GetMe().m_iSTGrantTimer);
		m_ActivateMissionList.Add(node);
		SelectMissionTask = node;
	}

	/// <summary>The task is done: the server is asked to start the next task of its mission, or the mission is cleared.</summary>
	private void ReceiveTaskEndSucc(CnEvent myEvent)
	{
		sP_FE2CL_REP_PC_TASK_END_SUCC rep = (sP_FE2CL_REP_PC_TASK_END_SUCC)myEvent[0];
		cnMissionNode node = ActiveByTask(rep.iTaskNum);
		if (node == null)
			return;
		m_ActivateMissionList.Remove(node);
		if (node.IsFinalTask())
		{
			Drop(node);
			m_CompleteMissionList.Add(node);
			return;
		}
		cnMissionNode parent = node.GetParents();
		for (int i = 0; i < parent.GetChildSize() - 1; i++)
		{
			if (parent.GetChildByIndex(i) == node)
			{
				RequestStart(parent.GetChildByIndex(i + 1).GetMe().m_iHTaskID);
				break;
			}
		}
	}

	/// <summary>The mission was given up: it leaves play.</summary>
	private void ReceiveTaskStopSucc(CnEvent myEvent)
	{
		sP_FE2CL_REP_PC_TASK_STOP_SUCC rep = (sP_FE2CL_REP_PC_TASK_STOP_SUCC)myEvent[0];
		cnMissionNode node = ActiveByTask(rep.iTaskNum);
		if (node == null)
			return;
		Drop(node);
	}
}
