/// <summary>
/// SkinFont's skins (m_pFontSkin, filled in the font manager's prefab) by name: the GM skin, whose
/// label font stays as it is, is the first.
/// </summary>
public enum eGUIFONT
{
	eGMFONT = 0,
}
