/*
 * Spawns splash effects at a water trigger for any entering or leaving collider except one tagged
 * sword. On entry it creates a splash-in object. The player also gets a normal splash sound and
 * the getWet coroutine on char_wetness. Pickable, heavywall and pickableHeavy objects get an
 * object splash, held back while dowaitfornextsplash is true. On exit it spawns a splash-out
 * object with a normal splash, and for the player it also starts ihavewetfeet and getDry.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class spawnSplasher : MonoBehaviour
{
	public GameObject objectToInstantiateSplashIn = (GameObject)null;
	public GameObject objectToInstantiateSplashOut = (GameObject)null;
	public GameObject wetfeet = (GameObject)null;
	public Transform playerTransformForDrying = (Transform)null;
	private GameObject obj = (GameObject)null;
	/// <summary>
	/// Checked before every object splash. A pickable, heavywall or pickableHeavy object that
	/// enters while this is true still spawns the splash object but plays no object splash.
	/// </summary>
	private bool mdowaitfornextsplash = false;
    internal bool dowaitfornextsplash{
        set{this.mdowaitfornextsplash=value;}
        get{return this.mdowaitfornextsplash;}
    }

	public spawnSplasher()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		// Swords return before anything is spawned, both here and on exit.
		if (((Component)other).CompareTag("sword"))
		{
			return;
		}
		var newobj = UnityEngine.Object.Instantiate(this.objectToInstantiateSplashIn, ((Component)other).transform.position, Quaternion.identity);
		// The new object's splasherIn_destroyTimed component plays the sound and removes its own
		// object ttime seconds after Start.
		var script = UnityRuntimeServices.Invoke(newobj, "GetComponent", new object[1]{typeof(splasherIn_destroyTimed)}, typeof(MonoBehaviour));
		if (((Component)other).CompareTag("Player"))
		{
			UnityRuntimeServices.Invoke(script, "splashNormal", new object[0], typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(((Component)this.playerTransformForDrying).GetComponent("char_wetness"), "StartCoroutine", new object[1]{"getWet"}, typeof(MonoBehaviour));
		}
		// Enemies stop here. They get the splash object but no sound.
		if (((Component)other).CompareTag("enemy"))
		{
			return;
		}
		// Only the first tag that matches runs its branch, and only while dowaitfornextsplash is
		// false.
		if (((Component)other).CompareTag("pickable") && !this.dowaitfornextsplash)
		{
			this.StartCoroutine("waitfornextsplash");
			UnityRuntimeServices.Invoke(script, "splashObject", new object[0], typeof(MonoBehaviour));
		}
		else if (((Component)other).CompareTag("heavywall") && !this.dowaitfornextsplash)
		{
			this.StartCoroutine("waitfornextsplash");
			UnityRuntimeServices.Invoke(script, "splashObject", new object[0], typeof(MonoBehaviour));
		}
		else if (((Component)other).CompareTag("pickableHeavy") && !this.dowaitfornextsplash)
		{
			this.StartCoroutine("waitfornextsplash");
			UnityRuntimeServices.Invoke(script, "splashObject", new object[0], typeof(MonoBehaviour));
		}
		return;
	}

	public void OnTriggerExit(Collider other)
	{
		if (((Component)other).CompareTag("sword"))
		{
			return;
		}
		this.obj = (GameObject)UnityEngine.Object.Instantiate(this.objectToInstantiateSplashOut, ((Component)other).transform.position, Quaternion.identity);
		// On exit, any tag except sword gets the normal splash from the splasherOut_destroyTimed
		// component.
		var script = obj.GetComponent(typeof(splasherOut_destroyTimed));
		UnityRuntimeServices.Invoke(script, "splashNormal", new object[0], typeof(MonoBehaviour));
		if (((Component)other).CompareTag("Player"))
		{
			this.StartCoroutine("ihavewetfeet");
		}
		if (((Component)other).CompareTag("Player"))
		{
			UnityRuntimeServices.Invoke(((Component)this.playerTransformForDrying).GetComponent("char_wetness"), "StartCoroutine", new object[1]{"getDry"}, typeof(MonoBehaviour));
		}
		return;
	}

	public IEnumerator ihavewetfeet()
	{
		return new CompilerGenerated.SpawnSplasherWetFeetRoutine(this).GetEnumerator();
	}

	public IEnumerator waitfornextsplash()
	{
		return new CompilerGenerated.SpawnSplasherWaitForNextSplashRoutine(this).GetEnumerator();
	}

	public void Main()
	{
		return;
	}
}
