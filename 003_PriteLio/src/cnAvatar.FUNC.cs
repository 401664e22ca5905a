/// <summary>UserContainer function GetPlayer: the own avatar in argument 0.</summary>
public class cnAvatar
{
	public enum FUNC
	{
		OWNAVATAR = 10,
	}
}
