/// <summary>Character types as the packets give them (eCT): 1 a player, 2 an NPC.</summary>
public enum eCHARTYPE
{
	eCT_NPC = 2,
}
