/// <summary>A chat notice the hub drops (see sChatManager).</summary>
public class sChatDisplay
{
	public enum FuncType
	{
		NanoNotSelect = 3,
	}
}
