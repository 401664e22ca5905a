/// <summary>Status.iType by the floating damage numbers' names: monsters (NPC container objects) and mobs.</summary>
public static class StatusScript
{
	public enum StatusType
	{
		Mob = AvatarType.eMOB,
		Monster = AvatarType.eNPC
	}
}
