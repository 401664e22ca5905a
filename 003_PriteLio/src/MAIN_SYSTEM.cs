/// <summary>GameFrame (manager 2): leaving the mode (1) and events to a mode (4), such as the nano wheel update.</summary>
public enum MAIN_SYSTEM
{
	MODE = 2,
	SND_EFFECT = 2,
}
