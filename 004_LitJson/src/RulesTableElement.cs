using System;

/// <summary>
/// One rules page: its string and image, and the previous and next pages.
/// </summary>
[Serializable]
public class RulesTableElement : BaseTableElement
{
	public int m_iString;
	public int m_iImage;
	public int m_iPrev;
	public int m_iNext;
}
