/*
 * Serializable nano table holding seven element arrays, chosen in GetAt by the Type values 0 to 6,
 * with Max giving their count. The ByID helpers scan arrays linearly, matching m_iTuneNumber for
 * tune rows and m_iID for string rows.
 */
using UnityEngine;

[System.Serializable]
public class NanoTableScript : BaseTableObject 
{
    
    /// <summary>
    /// Nano and Data share the value 0, so either selects m_pNanoData in GetAt.
    /// </summary>
    public enum Type
	{
		Data = 0,
		String,
		Mesh,
		Icon,

        Tune,
        TuneString,
        TuneIcon,
		Max,
		// Name the callers use for the nano rows.
		Nano = Data
	}
    
	public NanoElement[] m_pNanoData;
    public StringTableElement[] m_pNanoStringData;
	public MeshNameElement[] m_pNanoMeshData;   //	nano model list
    public IconElement[] m_pNanoIconData;
    public NanoTuneElement[] m_pNanoTuneData;
    public StringTableElement[] m_pNanoTuneStringData;
    public IconElement[] m_pNanoTuneIconData;
    
	/// <summary>
	/// Arrays are indexed without a bounds check, so an out-of-range index throws; an unknown table
	/// number, Max included, logs and returns null.
	/// </summary>
	public override BaseTableElement GetAt(int iTable, int iIndex)
	{
		switch(iTable)
		{
		case (int)Type.Data:		return m_pNanoData[iIndex];
		case (int)Type.String:		return m_pNanoStringData[iIndex];
		case (int)Type.Mesh:		return m_pNanoMeshData[iIndex];
		case (int)Type.Icon:		return m_pNanoIconData[iIndex];
            
        case (int)Type.Tune:		return m_pNanoTuneData[iIndex];
        case (int)Type.TuneString:	return m_pNanoTuneStringData[iIndex];
        case (int)Type.TuneIcon:	return m_pNanoTuneIconData[iIndex];
            
		}

		Debug.Log("cannot find table data [NanoTableScript : " + iTable + "]");
		return null;
	}


    

    /// <summary>
    /// Returns the row index, not the element; a missing ID also returns 0, the index of the first
    /// row.
    /// </summary>
    public int GetNanoTuneByID(int ID)
    {
        for (int i = 0; i < m_pNanoTuneData.Length; ++i)
        {
            if (m_pNanoTuneData[i].m_iTuneNumber == ID)
                return i;
        }

        return 0; // err, return base
    }


    public NanoTuneElement GetNanoTuneDataByID(int ID)
    {
        for (int i = 0; i < m_pNanoTuneData.Length; ++i)
        {
            if (m_pNanoTuneData[i].m_iTuneNumber == ID)
                return m_pNanoTuneData[i];
        }

        return null;
    }

    /// <summary>
    /// IDs up to 1000 are shifted up by one before the search: ID 5 looks for m_iID 6 and ID 1000
    /// looks for 1001, while 1001 is searched as is. Returns null when nothing matches.
    /// </summary>
    public StringTableElement GetNanoStringDataByID(int ID)
    {
        ID = (ID > 1000 ? ID : ID + 1); // hack
        for (int i = 0; i < m_pNanoStringData.Length; ++i)
        {
            if (m_pNanoStringData[i].m_iID == ID)
                return m_pNanoStringData[i];
        }

        return null;
    }

    /// <summary>
    /// Applies the same shift as GetNanoStringDataByID, to the tune string rows.
    /// </summary>
    public StringTableElement GetNanoTuneStringDataByID(int TuneID)
    {
        TuneID = (TuneID > 1000 ? TuneID : TuneID + 1); // hack
        for (int i = 0; i < m_pNanoTuneStringData.Length; ++i)
        {
            if (m_pNanoTuneStringData[i].m_iID == TuneID)
                return m_pNanoTuneStringData[i];
        }

        return null;
    }
}
