/// <summary>What a name tag's speech bubble carries: a player's chat, menu chat, a mission line or an NPC's bark.</summary>
public enum eChatbubbleType
{
	FreeChat,
	MenuChat,
	QuestChat,
	Barker
}
