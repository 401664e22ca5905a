/// <summary>
/// The managers NanoCom (priteLioNanocom) addresses: GUI is GameFrame (manager 2). SEQ has no
/// manager in this client: it goes to the hub itself (18), which has no function of that number
/// and drops it.
/// </summary>
public enum EEventType
{
	GUI = 2,
	SEQ = 18,
}
