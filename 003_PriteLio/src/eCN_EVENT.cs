/// <summary>
/// Manager numbers of the CnEvent routing (GlobalManager slots) by the names the warhead, the
/// zipline and the chest popup use: the game frame (user-interface events go to the current
/// mode), the network manager, the NPC container and the user container (which also answers
/// slot queries from its slot store).
/// </summary>
public static class eCN_EVENT
{
	public const int CN_USERINTERFACE_EVENT = 2;
	public const int SOCKET = 3;
	public const int EN_BASEOBJ_MGR = 4;
	public const int AVATAR_MGR = 5;
	public const int CN_INFO_EVENT = 5;
	// The zipline's end of ride: like the launcher (mode 13), it leaves through the game frame's
	// ChangeGameMode (1), back to the linked mode and its camera.
	public const int CAMERA_MGR = 2;
}
