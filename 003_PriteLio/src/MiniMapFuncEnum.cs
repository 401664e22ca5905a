/// <summary>GameFrame ChangeGameMode (closing the map) and WorldDataContainer ReceivePtDongName.</summary>
public enum MiniMapFuncEnum
{
	MINIMAP_FUNC_CLOSE_WINDOW = 1,
	MINIMAP_FUNC_GETDATA = 4,
}
