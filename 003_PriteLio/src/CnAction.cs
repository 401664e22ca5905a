/// <summary>
/// The game frame's function and element numbers by the nano animation's names: DESTSHOW hands the
/// event to the current mode (function 3), NANO_ISREADY is the equip mode's end of the nano tuning
/// animation.
/// </summary>
public static class CnAction
{
	public enum ActionState
	{
		DESTSHOW = 3,
	}

	public enum ActionEvent
	{
		NANO_ISREADY = CnEquip.FuncType.NanoAniEnd,
	}
}
