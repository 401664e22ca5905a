/// <summary>Status.iTeam of the players' side (NPC table teams: 1 is the players').</summary>
public enum TeamType
{
	OwnUser = 1
}
