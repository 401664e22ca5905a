/// <summary>
/// GameFrame function SetAvatar (14); NanoCom is addressed to the hub, since cnMainGame sets the
/// NanoCom waypoint directly.
/// </summary>
public enum CnScripts
{
	NanoCom = 3,
	MainGame = 14,
}
