/// <summary>The network manager's functions by the own-avatar skill's names: a nano/skill packet is sent.</summary>
public enum eEVENT
{
	eEVENT_NANO = cnNetworkManager.FuncType.SendPacket
}
