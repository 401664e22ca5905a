/*
 * Keeps level thumbnails, names, scene names and passwords alive across scene loads through
 * DontDestroyOnLoad.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = System.Array;

[Serializable]
public class leveldata_neverdie : MonoBehaviour
{
	public Texture2D[] levelThumbnails = (Texture2D[])null;
	public string[] levelNames = (string[])null;
	public string[] levelScenes = (string[])null;
	public string[] levelPassword = (string[])null;
	public leveldata_neverdie()
	{
	}

	public void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public void Start()
	{
		// With more than one NEVERDIE-tagged object present, an object named
		// _LEVELINFORMATION_NEVERDIE is destroyed. Find returns a single match, so each call
		// removes at most one such object.
		GameObject[] thisGos = GameObject.FindGameObjectsWithTag("NEVERDIE");
		if (Extensions.get_length((Array)thisGos) > 1)
		{
			UnityEngine.Object.Destroy(GameObject.Find("_LEVELINFORMATION_NEVERDIE"));
		}
	}

	public void Main()
	{
		return;
	}
}
