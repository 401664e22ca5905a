/// <summary>
/// Manager numbers of the CnEvent routing (GlobalManager slots) by the names the warhead, the
/// zipline and the chest popup use: the game frame (user-interface events go to the current
/// mode), the network manager, the NPC container and the user container.
/// </summary>
public static class eCN_EVENT
{
	public const int CN_USERINTERFACE_EVENT = 2;
	public const int SOCKET = 3;
	public const int EN_BASEOBJ_MGR = 4;
	public const int AVATAR_MGR = 5;
}
