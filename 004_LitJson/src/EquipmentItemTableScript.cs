/*
 * Holds the equipment item tables as serialized arrays. GetAt maps table numbers 0 to 4 onto item
 * data, strings, icons, meshes and sounds, in the order of Type; Null and eType_Index are aliases
 * of Data. An unknown table number is logged and yields null, while a row index outside an array
 * throws from the array access.
 */
using UnityEngine;
using System;

[Serializable]
public class EquipmentItemTableScript : BaseTableObject {
    public enum Type
    {
        Data,
        String,
        Icon,
		Mesh,
        Sound,

        Max,
		// Names the callers use for the item rows.
		Null = Data,
		eType_Index = Data
    };

    public ItemElement[] 			m_pItemData;
    public StringTableElement[] 	m_pItemStringData;    
    public IconElement[]			m_pItemIconData;
	public MeshNameElement[]		m_pItemMeshData;
	public SoundElement[]			m_pItemSoundData;

    public override BaseTableElement GetAt(int iTable, int iIndex)
    {
        switch (iTable)
        {
            case 0:
                return m_pItemData[iIndex];
            case 1:
                return m_pItemStringData[iIndex];
            case 2:
                return m_pItemIconData[iIndex];
            case 3:
                return m_pItemMeshData[iIndex];
            case 4:
                return m_pItemSoundData[iIndex];
            default:
                Debug.Log("cannot find table data [EquipmentItemTableScript : " + iTable + "]");
                return null;
        }
    }
}
