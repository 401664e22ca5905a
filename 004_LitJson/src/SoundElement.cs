using System;

/// <summary>
/// Three sound names of an item or a class skill.
/// </summary>
[Serializable]
public class SoundElement : BaseTableElement
{
	public string m_pstrSoundString1;
	public string m_pstrSoundString2;
	public string m_pstrSoundString3;
}
