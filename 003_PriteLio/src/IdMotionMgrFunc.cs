/// <summary>cnGroupManager function: SetPlayer.</summary>
public enum IdMotionMgrFunc
{
	SetAvatar = 0,
}
