using UnityEngine;

[System.Serializable]
public class ActivationRoom4 : MonoBehaviour {

public static bool Box1Active;

public Transform target;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		// Only BoxActivation11's own activation counts.
		Box1Active=(((BoxActivated)GameObject.Find("BoxActivation11").GetComponent("BoxActivated")).boxActive);
		counter();
	}
	
	/// <summary>
	/// Destroys this object and target; target must be assigned in the inspector.
	/// </summary>
	public void counter (){
		if ((Box1Active)){
			Destroy(gameObject);
			Destroy(target.gameObject);
		}
	}
}
