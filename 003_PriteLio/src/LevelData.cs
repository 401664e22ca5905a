/*
 * Holds no data; as a plain class, its Start and Update are never invoked by Unity.
 */
using UnityEngine;

public class LevelData {
	public LevelData () {
	}
	
	void Start () {	
	}
	
	void Update () {
	}
	
}
