/// <summary>
/// Where a task stands for the player, as cnMissionManager answers it: not taken, under way, its
/// conditions met (ready to hand in), or its mission cleared.
/// </summary>
public enum eMissionProgress
{
	eMissionProgress_None = 0,
	eMissionProgress_Progress = 1,
	eMissionProgress_ConditionCompleted = 2,
	eMissionProgress_Completed = 3,
}
