/// <summary>
/// The managers the transport mode (cnTrans, mode 19) addresses, by GlobalManager slot: tables
/// (1), GameFrame (2: fade, the Escape check, leaving), UserContainer (5: the own avatar),
/// WorldDataContainer (9: the area name under a point).
/// </summary>
public enum EventInterface
{
	TableScriptInterface = 1,
	GUIInterface = 2,
	ManagerInterface = 5,
	MiniMapInterface = 9,
}
