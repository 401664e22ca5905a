/// <summary>
/// Manager slots of GlobalManager.GameManagers (see GlobalManager.Awake), as the socket error
/// handler and the bullets look them up.
/// </summary>
public enum eManager
{
	Frame = 2,
	BulletContainer = 8,
}
