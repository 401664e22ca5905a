/*
 * Holds an ID, a name and an int-keyed string dictionary that the constructor creates empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseItemTableScript
{
    public int ID;
    public string Name;    

    public Dictionary<int, string> m_pItemData;

    public BaseItemTableScript()
    {
         m_pItemData = new Dictionary<int, string>();
    }
}
