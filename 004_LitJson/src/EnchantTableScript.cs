/*
 * Holds three enchant tables as serialized arrays: enchant grades, material groups and conditions.
 * GetEnchantGroup searches the group table linearly by group ID.
 */
using System;
using UnityEngine;

[Serializable]
public class EnchantConditionElement : BaseTableElement
{
    public int Id;
    public int[] ItemTypes;
    public int LevelUntil;
    public int EnchantLevel;
    public float Probability;
    public int RequiredTaros;
    public int MaterialGroupID;
}

[Serializable]
public class EnchantElement : BaseTableElement
{
	public int m_iEnchantGrade;
	public int m_iCost;
	public int m_iClass;
    public int m_iWpnMatter;
    public int m_iCostumeMatter;
	public int m_iProbability;
	public int m_iOffenceUp;
	public int m_iDefenceUp;
	public int m_iFailType;
	public int m_iNoDropProb;
	public int m_iOneDropProb;
	public int m_iTwoDropProb;
	public int m_iThreeDropProb;
	public int m_iFourDropProb;
}

[Serializable]
public class EnchantGroupElement : BaseTableElement
{
    public int Id;
    public int GroupID;
    public int MaterialNeededID_1;
    public int MaterialNeededCount_1;
    public int MaterialNeededID_2;
    public int MaterialNeededCount_2;
}

[Serializable]
public class EnchantTableScript : BaseTableObject
{
    public EnchantElement[] m_pEnchantData;
    public EnchantGroupElement[] m_pEnchantGroupData;
    public EnchantConditionElement[] m_pEnchantConditionData;

    public override BaseTableElement GetAt(int iTable, int iIndex)
    {
        // iTable is ignored, so any table number indexes the grade table.
        return m_pEnchantData[iIndex];
    }

    /// <summary>
    /// Returns the first element whose GroupID matches, or null when none does. An exception, such
    /// as from a null table, is logged and also gives null.
    /// </summary>
    public EnchantGroupElement GetEnchantGroup(int groupID)
    {
        try
        {
            foreach (EnchantGroupElement element in m_pEnchantGroupData)
            {
                if (element.GroupID == groupID)
                {
                    return element;
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogError("GetEnchantGroup ERR: " + e);
        }
        
        return null;
    }
}
