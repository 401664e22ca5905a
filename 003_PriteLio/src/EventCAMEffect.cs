/// <summary>
/// Camera effect functions (CnEvent.EventType.EVENT_CAMERAEFFECT).
/// </summary>
public enum EventCAMEffect
{
	STOP_CAMERAEFFECT_ALL = 3,
}
