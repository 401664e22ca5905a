/// <summary>
/// The upsell's (cnUpsell, mode 24) names: UI is GameFrame (2), whose function 24 is 1 when the
/// first-use panel had nothing open and 1 returns to the linked mode; Input is
/// InventoryManagerScript (11), whose PopupExit (13) answers 0 in argument 0 when no popup holds the
/// input.
/// </summary>
public class GameEngine
{
	public enum Object
	{
		UI = 2,
		Input = 11,
	}

	public enum Func
	{
		GoIgCancelUpsell = 1,
		IsInputLocked = 13,
		CheckPopup = 24,
	}

	public enum CheckPopupResult
	{
		True = 1,
	}

	public enum Input
	{
		UnLocked = 0,
	}
}
