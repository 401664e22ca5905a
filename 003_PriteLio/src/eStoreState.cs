/// <summary>A player's street stall as the name tag shows it (PrintName store flag 1 ready, 2 open).</summary>
public enum eStoreState
{
	eStoreNone = 0,
	eStoreReady = 1,
	eStoreOpen = 2
}
