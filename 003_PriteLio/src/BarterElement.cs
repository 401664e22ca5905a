/*
 * Serializable barter entry for one NPC, holding item fields and parallel type, ID and count
 * arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class BarterElement
{
    public int m_iNpcNumber;
    public int m_iItemType;
    public int m_iitemID;    
    public int m_iBarterTaros;
    public int[] m_aType;
    public int[] m_aID;
    public int[] m_aCount;
}
