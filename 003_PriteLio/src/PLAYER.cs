/// <summary>UserContainer (manager 5), whose function 10 gives the own avatar.</summary>
public enum PLAYER
{
	STATUS = 5,
}
