using UnityEngine;

/// <summary>The world's zone and area names with their map rectangles, loaded by WorldDataContainer.</summary>
public class WorldNameScript : ScriptableObject
{
	public DongNameData[] m_pWorldNameData = new DongNameData[0];
}
