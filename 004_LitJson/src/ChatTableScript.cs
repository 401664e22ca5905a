/*
 * Row types for chat menus, plus a container of seven arrays. GetAt maps a Type id to its array
 * and returns the row at iIndex. Max or any unknown id logs the table id and returns null. Because
 * every array's element type is returned as BaseTableElement, all of them derive from it.
 */
using UnityEngine;

[System.Serializable]
public class ChatTableElement : BaseTableElement
{
	public int m_iItemStringIndex;
	public int m_iItemConditionNum;
	public int m_iItemConditionNum2;
	/// <summary>
	/// Starts as 30 zeros. Serialized data can replace the array with one of another length.
	/// </summary>
	public int[] m_iNextItem = new int[30];
}

[System.Serializable]
public class ChatTableScript : BaseTableObject
{
	public enum Type
	{
		First,
		Second,
		Third,
		String,
		MenuChat,
		MenuChatClass,
        MenuChatEmote,
		Max
	}
	
	public ChatTableElement[] m_pFirstChatData;
	public ChatTableElement[] m_pSecondChatData;
	public ChatTableElement[] m_pThirdChatData;
	public MeshNameElement[] m_pChatStringData;
	public MenuChatTableElement[] m_pMenuChatData;
	public MenuChatClassElement[] m_pMenuChatClassData;
	public MenuChatEmoteElement[] m_pMenuChatEmoteData;
	
	/// <summary>
	/// The index is not range-checked, so callers must keep it inside the selected array.
	/// </summary>
	public override BaseTableElement GetAt (int iTable, int iIndex)
	{
		switch(iTable)
		{
		case (int)Type.First:
			return m_pFirstChatData[iIndex];

		case (int)Type.Second:
			return m_pSecondChatData[iIndex];

		case (int)Type.Third:
			return m_pThirdChatData[iIndex];

		case (int)Type.String:
			return m_pChatStringData[iIndex];

		case (int)Type.MenuChat:
			return m_pMenuChatData[iIndex];

		case (int)Type.MenuChatClass:
			return m_pMenuChatClassData[iIndex];

        case (int)Type.MenuChatEmote:
            return m_pMenuChatEmoteData[iIndex];
		}

        Debug.Log("cannot find table data [ChatTableScript : " + iTable.ToString() + "]");

		return null;
	}
}
