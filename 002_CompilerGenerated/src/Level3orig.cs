/*
 * Opens two doors, each when both pads of its pair report active, by running a short coroutine.
 * The coroutine tints the door, turns off its collider, hides its mesh and plays a sound. Update
 * polls the four pad flags by object name every frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Level3orig : MonoBehaviour
{
	
	public GameObject DoorPrefab1;
	public GameObject DoorPrefab2;
	
	public static bool fieldactive1A;
	public static bool fieldactive1B;
		
	public static bool fieldactive2A;
	public static bool fieldactive2B;
	
	public AudioClip destroySound;
	
	private bool door1Started;
	private bool door2Started;
		
	public void Start ()
	{	
	}
	
	public void Update ()
	{
		fieldactive1A = GameObject.Find("FieldActivation1A").GetComponent<FieldActivated>().activated;
		fieldactive1B = GameObject.Find("FieldActivation1B").GetComponent<FieldActivated>().activated;
		
		fieldactive2A = GameObject.Find("FieldActivation2A").GetComponent<FieldActivated>().activated;
		fieldactive2B = GameObject.Find("FieldActivation2B").GetComponent<FieldActivated>().activated;
		
		// A flag per door makes sure only one coroutine starts while both pads stay
		// active.
		if (fieldactive1A && fieldactive1B && !door1Started) { door1Started = true; StartCoroutine(destroyDoor(DoorPrefab1)); }
		
		if (fieldactive2A && fieldactive2B && !door2Started) { door2Started = true; StartCoroutine(destroyDoor(DoorPrefab2)); }
	}
	
	/// <summary>
	/// Each step waits 0.02 scaled seconds, so the sequence takes about 0.08 s. The door object is
	/// kept and only its collider and renderer are switched off. The sound plays at this
	/// component's position, not the door's.
	/// </summary>
	public IEnumerator destroyDoor (GameObject door)
	{
		yield return new WaitForSeconds(0.02f);
		door.GetComponent<MeshRenderer>().material.SetColor("_TintColor", Color.green);
		yield return new WaitForSeconds(0.02f);
		door.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(0.02f);
        door.GetComponent<MeshRenderer>().enabled = false;
        yield return new WaitForSeconds(0.02f);
        AudioSource.PlayClipAtPoint(destroySound, transform.position);
	}
}
