/// <summary>The avatar type a player object is made with (Status.iType): the own avatar or another player.</summary>
public enum eCharType
{
	Avatar = AvatarType.eUSER,
	Player = AvatarType.eOTHERUSER
}
