/// <summary>UserContainer functions: CreatePlayer (returns the avatar in 0) and RemoveAll.</summary>
public enum IdAvatarMgrFunc
{
	Clear = 7,
	Player = 11,
}
