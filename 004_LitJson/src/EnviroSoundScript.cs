/*
 * Stores a serialized array of EvSound entries as a ScriptableObject asset.
 */
using UnityEngine;

public class EnviroSoundScript : ScriptableObject 
{
	public EvSound[] EvSoundArray;
}
