/// <summary>
/// What My Stuff (CnEquip, mode 6) opens on: argument 0 of its SetEquipMode, as the callers' literals have it (a
/// Nano Station's 0 with the NPC, a staff's F1 0 with none; the combiner's GO TO MY STUFF 2).
/// </summary>
public enum eInvenMode
{
	eInvenMode_NanoTuner = 0,
	eInvenMode_NanoBook = 1,
	eInvenMode_Item = 2,
}
