using UnityEngine;

[System.Serializable]
public class ActivationRoom2 : MonoBehaviour {

public static bool Box1Active;
public static bool Box2Active;
public static bool Box3Active;
public static bool Box4Active;
public static bool Box5Active;
public static bool Box6Active;
public static bool Box7Active;
public static bool Box8Active;
public static bool Box9Active;

	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		// Reads the same nine boxes as ActivationRoom1, so both rooms open in the same frame.
		Box1Active=(((BoxActivated)GameObject.Find("BoxActivation1").GetComponent("BoxActivated")).boxActive);
		Box2Active=(((BoxActivated)GameObject.Find("BoxActivation2").GetComponent("BoxActivated")).boxActive);
		Box3Active=(((BoxActivated)GameObject.Find("BoxActivation3").GetComponent("BoxActivated")).boxActive);
		Box4Active=(((BoxActivated)GameObject.Find("BoxActivation4").GetComponent("BoxActivated")).boxActive);
		Box5Active=(((BoxActivated)GameObject.Find("BoxActivation5").GetComponent("BoxActivated")).boxActive);
		Box6Active=(((BoxActivated)GameObject.Find("BoxActivation6").GetComponent("BoxActivated")).boxActive);
		Box7Active=(((BoxActivated)GameObject.Find("BoxActivation7").GetComponent("BoxActivated")).boxActive);
		Box8Active=(((BoxActivated)GameObject.Find("BoxActivation8").GetComponent("BoxActivated")).boxActive);
		Box9Active=(((BoxActivated)GameObject.Find("BoxActivation9").GetComponent("BoxActivated")).boxActive);
		// GameObject.Find returns null when a BoxActivationN object is missing, and the
		// GetComponent call then throws each frame.
		counter();
	}
	
	/// <summary>
	/// Needs all nine flags true, that is every one of the nine boxes activated.
	/// </summary>
	public void counter (){
		if (((Box1Active) && (Box2Active) && (Box3Active) && (Box4Active) && (Box5Active) && (Box6Active) && (Box7Active) && (Box8Active) && (Box9Active))){
			Destroy(gameObject);
		}
	}
}
