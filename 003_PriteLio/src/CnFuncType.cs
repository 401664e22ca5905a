/// <summary>
/// The managers cnMainGame addresses, by GlobalManager slot: packets go to cnNetworkManager (3),
/// the own avatar to UserContainer (5), WorldDataContainer (9, which follows the avatar for the
/// area light and music), cnGroupManager (13) and GameFrame (2, scripts and windows). Missiles,
/// effects and bullets have no clearing manager in this client, nor the global scene steps: those
/// go to the hub itself (18), which drops functions it does not have.
/// </summary>
public enum CnFuncType
{
	GuiMgr = 2,
	Scripts = 2,
	PacketMgr = 3,
	AvatarMgr = 5,
	LightMgr = 9,
	MotionMgr = 13,
	GlobalManager = 18,
	MissileMgr = 18,
	EffectMgr = 18,
	BulletMgr = 18,
}
