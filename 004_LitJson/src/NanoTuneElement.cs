/*
 * Serializable tune row whose m_iTuneNumber is the key NanoTableScript searches in its tune
 * lookups.
 */
using UnityEngine;

[System.Serializable]
public class NanoTuneElement : BaseTableElement 
{
	public int m_iTuneNumber;
    public int m_iTuneName;
    public int m_iComment;
    public int m_iReqFusionMatter;
    public int m_iReqItemID;
    public int m_iReqItemCount;
    public int m_iSkillID;
}
