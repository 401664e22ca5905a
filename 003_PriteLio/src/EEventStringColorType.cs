/// <summary>
/// NanoCom's lines in the chat, by PriteLioChat.eChatType: the nano speaks as an NPC, the journal
/// as a received line.
/// </summary>
public enum EEventStringColorType
{
	NANO_COM = (int)PriteLioChat.eChatType.NPC,
	NANO_JOURNAL = (int)PriteLioChat.eChatType.Receive,
}
