/// <summary>
/// Managers as the name creation mode addresses them: 2 the game frame, 3 the network, 9 the
/// world data (music).
/// </summary>
public enum CnClass
{
	E_TYPE_MODESERVICE = 2,
	E_TYPE_CHARACTERCREATION = 3,
	E_TYPE_OTHERS = 9,
}
