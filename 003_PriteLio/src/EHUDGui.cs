/// <summary>
/// NanoCom's events to GameFrame, by GameFrame.FuncType: NANO_MENU creates the mode named in
/// argument 0 (the NANO_MENU_* values are mode numbers), MY_STUFF passes an event to the mode
/// just opened, JOURNAL to the mode named in argument 0, GUIDE presses the game guide,
/// POPCORN_FRIGHT_EXIT clears the first-use icons on leaving, and GAME_MENU asks the first-use
/// panel to close (1 when it had nothing open).
/// </summary>
public enum EHUDGui
{
	NANO_MENU = 0,
	MY_STUFF = 3,
	JOURNAL = 4,
	POPCORN_FRIGHT_EXIT = 17,
	GUIDE = 18,
	GAME_MENU = 24,

	NANO_MENU_MAIN_TITLE = 1,
	NANO_MENU_MY_STUFF = 6,
	NANO_MENU_JOURNAL = 7,
	NANO_MENU_OPTION = 12,
	NANO_MENU_WORLDMAP = 15,
	NANO_MENU_PHONE = 18,
	NANO_MENU_LOG_OUT = 23,
}
