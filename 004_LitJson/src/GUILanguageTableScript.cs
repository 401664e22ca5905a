/*
 * Stores GUI text rows in which each row holds one string per language, and the first string in
 * each row also serves as its lookup key. Makedictionary maps each key to its row index. GetStr
 * then returns the string in the column chosen by localized.local, looked up either by row index
 * or by key.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class GUILanguageElement : BaseTableElement
{
    public string[] m_String = new string[1];
}

[Serializable]
public class GUILanguageTableScript
{
    public GUILanguageElement[]	m_pGUILanguageData;

    private Dictionary<string, int> m_KeyData = new Dictionary<string, int>();

    public void AddKey(string key, int val)
    {
        m_KeyData.Add(key, val);
    }

    /// <summary>
    /// Call this only once. Dictionary.Add throws on a repeated key, so a duplicate first string or
    /// a second call fails partway through.
    /// </summary>
    public void Makedictionary()
    {
        for(int i = 0 ; i < m_pGUILanguageData.GetLength(0) ; i++)
        {
            AddKey(m_pGUILanguageData[i].m_String[0], i);
        }
    }

    public string GetStr(int index)
    {
        return m_pGUILanguageData[index].m_String[(int)localized.local];
    }

    public string GetStr(string str)
    {
        if(m_KeyData.ContainsKey(str))
        {
            int index = m_KeyData[str];
            return m_pGUILanguageData[index].m_String[(int)localized.local];
        }

        // An unknown key is returned unchanged rather than raising an error.
        return str;
    }
}

public class GUILanguageXdtTableScript : UnityEngine.ScriptableObject
{
    public GUILanguageTableScript m_pGUILanguageTable;
}
