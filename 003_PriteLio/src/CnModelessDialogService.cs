/// <summary>
/// The character creation mode (3) and its start function (1); CloseConnect asks the game frame
/// for the port offset (GetServerPortNum, 11).
/// </summary>
public static class CnModelessDialogService
{
	public enum FuncType
	{
		CloseConnect = 11,
	}

	public enum DialogType
	{
		CHARACTER = 1,
		CHARACTERSELECT = 3,
	}
}
