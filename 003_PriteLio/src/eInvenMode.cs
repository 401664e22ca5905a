/// <summary>
/// What My Stuff (CnEquip, mode 6) opens on: argument 0 of its SetEquipMode.
/// </summary>
public enum eInvenMode
{
	eInvenMode_Item = 0,
	eInvenMode_NanoBook = 1,
	eInvenMode_NanoTuner = 2,
}
