/*
 * Holds a quest item table's data, string and icon arrays and returns one row by table kind and
 * index, each kind matching a value of Type.
 */
using UnityEngine;

[System.Serializable]
public class QuestItemTableScript : BaseTableObject
{
    public enum Type
    {
        Data,
        String,
        Icon,
        Max,
    };

    public QuestItemElement[] m_pItemData;
    public StringTableElement[] m_pItemStringData;
	public IconElement[] m_pItemIconData;
		
	/// <summary>
	/// An unknown table number logs and returns null; an out-of-range index throws
	/// IndexOutOfRangeException.
	/// </summary>
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch (iTable)
		{
		case (int)Type.Data: return m_pItemData[iIndex];		
		case (int)Type.String: return m_pItemStringData[iIndex];
		case (int)Type.Icon: return m_pItemIconData[iIndex];
		default: Debug.Log("cannot find table data [QuestItemTableScript : "+ iTable.ToString() + "]"); return null;
		}		
	}
}
