/// <summary>NPC table types: from 100 up are the non-combat ones (no name tag, no shadow option), which the target panel shows without a health bar.</summary>
public enum eNPCTYPE
{
	eNT_TEST = 100
}
