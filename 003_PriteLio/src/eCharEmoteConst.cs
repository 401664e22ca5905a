// The dance emote codes that cnAvatarAnimation sends when a dance animation loops: dance1, then
// dance2 + 1 .. dance2 + 4, five codes in a row. The codes are rows of the emote table, which is data;
// the first row number here is a guess.
public enum eCharEmoteConst
{
	dance1 = 1,
	dance2 = 1
}
