/*
 * Ends a level when an object tagged Player enters this trigger. Start caches the object named
 * _Camera_main. OnTriggerEnter then switches off the maywalk and mayjump properties on
 * playerRoot's char_walker and starts the endLevel and startProcedure coroutines together.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class levelEnd : MonoBehaviour
{
	public Type toCamPoint = typeof(Transform);
	public GameObject playerAnim = (GameObject)null;
	public string MusicClip = "sfx/endlevel.ogg";
	public Transform playerRoot = (Transform)null;
	public Transform cameraStandPoint = (Transform)null;
	public Transform rotater = (Transform)null;
	public string levelNameToGoTo = "_highscore";
	public float tDelay = 15;
	public bool doRotate = true;
	public float initDelay = 0;
	public bool lastLevel = false;
	private GameObject mcam = (GameObject)null;
    internal GameObject cam{
        get{return this.mcam;}
    }

	public levelEnd()
	{
	}

	public void Start()
	{
		// GameObject.Find returns null if no active object has this exact name, and cam then stays
		// null.
		this.mcam = GameObject.Find("_Camera_main");
	}

	public void OnTriggerEnter(Collider other)
	{
		if (((Component)other).CompareTag("Player"))
		{
			// The properties are set through a runtime lookup by name, so char_walker must expose
			// maywalk and mayjump under exactly these names.
			RuntimeServices.SetProperty(((Component)this.playerRoot).GetComponent(typeof(char_walker)), "maywalk", (object)false);
			RuntimeServices.SetProperty(((Component)this.playerRoot).GetComponent(typeof(char_walker)), "mayjump", (object)false);
			this.StartCoroutine("endLevel");
			this.StartCoroutine("startProcedure");
		}
		return;
	}

	public IEnumerator endLevel()
	{
		return new CompilerGenerated.LevelEndEndLevelRoutine(this).GetEnumerator();
	}

	public IEnumerator startProcedure()
	{
		return new CompilerGenerated.LevelEndStartProcedureRoutine(this).GetEnumerator();
	}

	public IEnumerator zoomoutEtc()
	{
		return new CompilerGenerated.LevelEndZoomoutRoutine(this).GetEnumerator();
	}

	public void Main()
	{
		return;
	}
}
