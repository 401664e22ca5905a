/// <summary>The screen named in a tutorial run request (dropped by the hub).</summary>
public enum GUIScreenName
{
	GUIScreenVehicleMode,
}
