/// <summary>WorldDataContainer function: ReceiveSetAvatar.</summary>
public enum IdLightMgrFunc
{
	OwnAvatarMove = 8,
}
