/// <summary>The guide mode's name for TableContainer (manager 1); its function 0 gives the table named in value 0.</summary>
public class TextTableManager
{
	public enum FuncType
	{
		Find = 1,
	}
}
