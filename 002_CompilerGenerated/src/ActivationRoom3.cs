using UnityEngine;

[System.Serializable]
public class ActivationRoom3 : MonoBehaviour {

public static bool Box1Active;

public Transform target;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		// Only BoxActivation10's own activation counts.
		Box1Active=(((BoxActivated)GameObject.Find("BoxActivation10").GetComponent("BoxActivated")).boxActive);
		counter();
	}
	
	/// <summary>
	/// Destroys this object and target together; target must be assigned or the second Destroy
	/// throws.
	/// </summary>
	public void counter (){
		if ((Box1Active)){
			Destroy(gameObject);
			Destroy(target.gameObject);
		}
	}
}
