/// <summary>
/// GameFrame functions: OpenGui creates the mode named in argument 0, SendToGui passes an event to
/// the current mode.
/// </summary>
public enum IdGuiMgr
{
	OpenGui = 0,
	SendToGui = 3,
}
