/// <summary>cnOwnAvatarStatus.iGuide: no guide chosen yet, and the first (starting) guide.</summary>
public class Define_Entity
{
	public enum E_AVATAR_MENTOR
	{
		PTN_NONE = 0,
		PTN_TENNYSON = 5,
	}
}
