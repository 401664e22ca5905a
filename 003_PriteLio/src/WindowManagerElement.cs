/// <summary>
/// The NPC dialog's windows are GameFrame modes. Close creates the mode named in argument 0 (the
/// WindowType values are mode numbers), leaving the dialog; Open then passes the window's own
/// arguments to that mode's handler; NpcDialog returns to the linked mode; NotificationClose asks
/// the first-use panel to close (1 when it had nothing open).
/// </summary>
public class WindowManagerElement
{
	public enum WindowType
	{
		Close = 0,
		NpcDialog = 1,
		NanoTune = 6,
		Mission = 7,
		ItemShop = 8,
		BankStorage = 11,
		NPCInteraction = 16,
		XEnduranceRank = 17,
		TransportDexpoad = 19,
		GuideMode = 20,
		ZuTholpakDialog = 24,
		CombiMachine = 25,
		StallManage = 28,
		Enchant = 29,
		Rules = 30,
	}

	public enum ElementType
	{
		Open = 3,
		NotificationClose = 24,
	}

	/// <summary>The race rank window's first argument; cnRaceRankMode.InitMode reads none.</summary>
	public enum WindowMode
	{
		Sort,
	}
}
