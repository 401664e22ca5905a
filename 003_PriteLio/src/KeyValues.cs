/// <summary>
/// The managers the world map (WorldMapMode, mode 15) addresses, by GlobalManager slot: GameFrame
/// (2) for closing, the Escape check and the help, WorldDataContainer (9) for the area name
/// under a point. The window manager has no slot here: it goes to the hub (18), which drops it.
/// </summary>
public enum KeyValues
{
	TARGET_CHARACTERUI_EVENT = 2,
	TARGET_MINIMAP_EVENT = 2,
	TARGET_PETCOMPANIONUI_EVENT = 2,
	TARGET_WORLDDATA_EVENT = 9,
	TARGET_WinMgr_EVENT = 18,
}
