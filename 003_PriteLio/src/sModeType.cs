/// <summary>
/// GameFrame function 1 returns to the game (the linked mode); EvResurrectNano is the mode the
/// player died in when the nano choice was open (NanoFreeTuningMode, mode 22).
/// </summary>
public enum sModeType
{
	Game = 1,
	EvResurrectNano = 22,
}
