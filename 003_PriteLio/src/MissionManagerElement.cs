/// <summary>
/// The function numbers of the mission manager (manager 12), by name. Callers that use the
/// numbers directly: 0 the missions in play, 1 the cleared ones, 3 a quest item got, 4 a quest NPC
/// killed, 5 start a task, 12 a task's progress, 16 a mission in play, 17 and 18 get and set the
/// tracked mission, 21 to 27 the server's task replies.
/// </summary>
public class MissionManagerElement
{
	public enum ElementType
	{
		GetPlayMissionArray = 0,
		GetMissionArray = 0,
		GetClearMissionArray = 1,
		QuestNpcDead = 2,
		QuestItem = 3,
		KillQuestNpc = 4,
		StartTask = 5,
		SearchPlayMission = 6,
		GetNPCAndMissionRelation = 7,
		GetTaskProgress = 8,
		GetValidTask = 9,
		CompleteTask = 11,
		GetMissionProgress = 12,
		SearchMission = 16,
		GetSelectMission = 17,
		SelectMission = 18,
		NanoGet = 19,
		NpcGroupKick = 20,
		TaskStartSucc = 21,
		TaskStartFail = 22,
		TaskEndSucc = 23,
		TaskEndFail = 24,
		TaskStopSucc = 26,
		TaskStopFail = 27,
		NanoUpDone = 28,
		LeaveInstance = 29,
		GetTrackedMission = 31,
		Max = 32,
	}
}
