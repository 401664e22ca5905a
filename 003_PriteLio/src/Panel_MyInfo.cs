/// <summary>The my-stuff screen by the cash mall's names: the inventory window is mode 6 (CnEquip), as NanoCom and the vendor open it.</summary>
public static class Panel_MyInfo
{
	public enum eSetInven
	{
		Invenstuff = 6,
	}
}
