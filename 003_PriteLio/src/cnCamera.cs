/// <summary>A camera zoom with no manager in this client (the hub drops it).</summary>
public class cnCamera
{
	public enum FUNC
	{
		ZOOMMIN = 3,
	}
}
