/// <summary>The upsell: its mode (24) and the handler that starts it (cnUpsell.FuncType.Init).</summary>
public enum PriteLioMgrOpenGuiFunc
{
	Upselling = 0,
	UpsellingTimer = 24,
}
