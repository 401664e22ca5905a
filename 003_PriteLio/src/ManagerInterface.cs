/// <summary>UserContainer function GetPlayer.</summary>
public enum ManagerInterface
{
	GetPlayer = 10,
}
