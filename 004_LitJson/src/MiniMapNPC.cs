/*
 * ScriptableObject asset that only holds an array of MiniMapNpcElement rows.
 */
using UnityEngine;

public class MiniMapNpc : ScriptableObject {
	public MiniMapNpcElement[] m_pElements;
}
