namespace Enums
{
    /// <summary>
    /// None is -1. The rest take 0 to 3 in declaration order, so inserting a member shifts them.
    /// </summary>
    public enum GUIType
    {
        None = -1,
        Static,
        UI,
        Frame,
        Popup,
        // The window managers the user container addresses, by GlobalManager slot: the own avatar
        // goes to the game frame (2), which keeps it for the HUD; the loading screen, the quest
        // window and the field menu have no manager in this client and go to the hub itself (18),
        // which drops functions it does not have.
        GUI02_FIELDMENU = 18,
        GUI03_MINIMAP = 2,
        GUI04_QUESTACCEPT = 18,
        GUI05_LOADING = 18
    }
}
