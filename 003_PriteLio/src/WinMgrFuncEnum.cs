/// <summary>The map window init, which the hub drops (see KeyValues).</summary>
public enum WinMgrFuncEnum
{
	WINMGR_FUNC_MAP_INIT = 3,
}
