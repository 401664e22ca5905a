/*
 * When an object tagged Player enters this trigger while istriggering is false, passes the
 * entering collider to the resetProcedure coroutine.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class spawnToReset : MonoBehaviour
{
	public Transform spawnPoint = (Transform)null;
	private bool mistriggering = false;
    internal bool istriggering{
        set{this.mistriggering=value;}
        get{return this.mistriggering;}
    }

	public spawnToReset()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if (((Component)other).CompareTag("Player") && !this.istriggering)
		{
			// StartCoroutine with a method name passes other as the single argument, which
			// resetProcedure receives as an object.
			this.StartCoroutine("resetProcedure", other);
		}
		return;
	}

	public IEnumerator resetProcedure(object other)
	{
		return new CompilerGenerated.SpawnToResetResetProcedureRoutine(other, this).GetEnumerator();
	}

	public void Main()
	{
		return;
	}
}
