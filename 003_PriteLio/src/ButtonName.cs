/// <summary>The button named in a tutorial run request (dropped by the hub).</summary>
public enum ButtonName
{
	VehicleButtonQuest,
}
