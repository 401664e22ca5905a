/// <summary>Status special-state bits by the trade panel's names: 64 is the chat block (mute).</summary>
public enum CSStatus
{
	ECSB_CHATBLOCK = 64
}
