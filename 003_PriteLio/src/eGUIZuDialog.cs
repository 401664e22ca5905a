/// <summary>The pay-zone notice (cnUpsell, mode 24) for the time machine.</summary>
public enum eGUIZuDialog
{
	WARP_TO_TIME_MACHINE,
}
