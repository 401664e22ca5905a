/// <summary>GameFrame (manager 2): the guide mode leaves with function 1, back to the game camera and mode.</summary>
public class cnCamManager
{
	public enum FuncType
	{
		SetCameraMode = 2,
	}
}
