/// <summary>
/// The e-mail mode's (EmailMode, mode 18) names for the numeric events: fromForm names the
/// manager by GlobalManager slot, toForm its function. GameFrame (2): the inventory-key check
/// (24), leaving to the linked mode (1) and the help (21); UserContainer (5): an inventory slot
/// (16); InventoryManagerScript (11): the popup check (13) and redrawing the slots (6);
/// cnEmailSystemManager (15): refreshing the mission mail (7). The chat background has no
/// manager here: it goes to the hub (18), which drops it.
/// </summary>
public partial class CnEvent
{
    /// <summary>The event's values by index, as the indexer reads and appends them.</summary>
    public CnEvent data
    {
        get { return this; }
    }

    /// <summary>
    /// The launcher's names: PkgLibCall is UserContainer (5), whose function 10 gives the own
    /// avatar; WindowGui is GameFrame (2).
    /// </summary>
    public enum NoticeType
    {
        WindowGui = 2,
        PkgLibCall = 5,
    }

    public enum fromForm
    {
        fromMode = 2,
        fromBackPack = 5,
        All = 11,
        fromEmailMode = 15,
        MainUI = 18,
    }

    public enum toForm
    {
        toExit = 1,
        toMainUI_SetChatBg = 3,
        toBackPack_UpdateCase = 6,
        toEmailMode_ComEmail = 7,
        toEmailMode_NewEmailCancel = 13,
        toBackPack_SetInvenItem = 16,
        toHelpBtn_OpenClose = 21,
        toBackPack = 24,
    }
}
