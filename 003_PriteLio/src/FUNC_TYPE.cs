/// <summary>cnNetworkManager (manager 3), whose function 2 sends a packet.</summary>
public enum FUNC_TYPE
{
	NET = 3,
}
