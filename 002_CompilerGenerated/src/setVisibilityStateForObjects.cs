/*
 * When an object tagged Player enters the trigger, sets each non-null entry of theObjects, with
 * its children, active or inactive according to isActive.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class setVisibilityStateForObjects : MonoBehaviour
{
	public GameObject[] theObjects = (GameObject[])null;
	public bool isActive = true;
	public setVisibilityStateForObjects()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if (((Component)other).CompareTag("Player"))
		{
			this.setState(isActive);
		}
		return;
	}

	/// <summary>
	/// state is unboxed as a bool, so callers must pass a boolean value. Null slots in the array
	/// are skipped.
	/// </summary>
	public void setState(object state)
	{
		GameObject[] array = this.theObjects;
		int num = 0;
		int length = ((Array)array).Length;
		while (num < length)
		{
			GameObject go = array[num];
			if ((UnityEngine.Object)go != (UnityEngine.Object)null)
			{
				go.SetActiveRecursively(RuntimeServices.UnboxBoolean(state));
			}
			num = checked(num + 1);
		}
	}

	public void Main()
	{
		return;
	}
}
