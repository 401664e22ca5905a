/// <summary>The area lookup the hub drops (see sChatManager); Pos and Data are its value slots.</summary>
public class sChat
{
	public enum FuncType
	{
		DongName = 3,
	}

	public enum Local
	{
		Pos = 0,
		Data = 0,
	}
}
