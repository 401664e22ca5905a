/*
 * Hides every listed object in Start. When the player enters the trigger, it shows them, or hides
 * them again when activateOnTrigger is false.
 */
using System;

[Serializable]
public class activateObjectsOnTrigger : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] GameObjects;
	public bool activateOnTrigger = true;

	public activateObjectsOnTrigger()
	{
	}

	public void Start()
	{
		foreach(UnityEngine.GameObject go in GameObjects)
		{
			// Null entries in the array are skipped.
			if(go) go.active = false;
		}
	}

	public void OnTriggerEnter(UnityEngine.Collider other)
	{
		if(other.CompareTag("Player"))
		{
			foreach(UnityEngine.GameObject go in GameObjects)
			{
				if(go)
				{
					if(activateOnTrigger)
					{
						go.active = true;
					}
					else go.active = false;
				}
			}
		}
	}

	public void Main()
	{
	}
}
