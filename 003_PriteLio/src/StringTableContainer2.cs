/// <summary>System message rows the world map shows.</summary>
public class StringTableContainer2
{
	public enum SystemMessage
	{
		/// <summary>The instance map of this episode is gone (no episode id).</summary>
		S_INSUDONG_MAP_DELETED = 150,
	}
}
