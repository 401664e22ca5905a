/// <summary>
/// NanoCom's sequence events (EEventType.SEQ); no manager of this client takes them.
/// </summary>
public enum ESeqEvent
{
	SEQ_SAVE_DATA_SEND = 3,
}
