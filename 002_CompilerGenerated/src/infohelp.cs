/*
 * Shows a tip through an infoSystem component when an object tagged Player enters this trigger.
 * OnTriggerEnter chooses showTip when multipleText is empty and the multipleShowTip coroutine
 * otherwise. showTip passes theText and duration to infoSystemScript.showMessage, plays the
 * optional sound and sets hasShown, so a showOnlyOnce tip is skipped on later entries.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Array = System.Array;

[Serializable]
public class infohelp : MonoBehaviour
{
	public string theText = "Some information";
	public string[] multipleText;
	public int duration = 4;
	public bool showOnlyOnce = true;
	public infoSystem infoSystemScript = (infoSystem)null;
	public bool hasShown = false;
	public AudioSource playsoundsource = (AudioSource)null;
	public infohelp()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if (((Component)other).gameObject.CompareTag("Player"))
		{
			if (Extensions.get_length((Array)this.multipleText) == 0)
			{
				this.StartCoroutine("showTip");
			}
			else
			{
				this.StartCoroutine("multipleShowTip");
			}
		}
		return;
	}

	public void showTip()
	{
		// With showOnlyOnce set, every entry after hasShown became true returns here. With
		// showOnlyOnce cleared, the tip repeats on each entry.
		if (this.showOnlyOnce && this.hasShown)
		{
			return;
		}
		this.infoSystemScript.StartCoroutine_Auto(this.infoSystemScript.showMessage(this.theText, this.duration));
		if ((UnityEngine.Object)this.playsoundsource)
		{
			this.playsoundsource.Play();
		}
		// hasShown is set only when infoSystemScript.mdouble compares equal to false. In any other
		// case the tip still counts as not shown.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.infoSystemScript.mdouble, (object)false))
		{
			this.hasShown = true;
		}
		return;
	}

	public IEnumerator multipleShowTip()
	{
		return new CompilerGenerated.InfohelpMultipleShowTipRoutine(this).GetEnumerator();
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(((Component)this).transform.position, new Vector3((float)3, (float)3, (float)3));
		return;
	}

	public void Main()
	{
		return;
	}
}
