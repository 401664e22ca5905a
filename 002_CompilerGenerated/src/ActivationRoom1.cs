using UnityEngine;

[System.Serializable]
public class ActivationRoom1 : MonoBehaviour {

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
		// Each line reads the named box's own flag; a missing box or component throws.
		Box1Active=(((BoxActivated)GameObject.Find("BoxActivation1").GetComponent("BoxActivated")).boxActive);
		Box2Active=(((BoxActivated)GameObject.Find("BoxActivation2").GetComponent("BoxActivated")).boxActive);
		Box3Active=(((BoxActivated)GameObject.Find("BoxActivation3").GetComponent("BoxActivated")).boxActive);
		Box4Active=(((BoxActivated)GameObject.Find("BoxActivation4").GetComponent("BoxActivated")).boxActive);
		Box5Active=(((BoxActivated)GameObject.Find("BoxActivation5").GetComponent("BoxActivated")).boxActive);
		Box6Active=(((BoxActivated)GameObject.Find("BoxActivation6").GetComponent("BoxActivated")).boxActive);
		Box7Active=(((BoxActivated)GameObject.Find("BoxActivation7").GetComponent("BoxActivated")).boxActive);
		Box8Active=(((BoxActivated)GameObject.Find("BoxActivation8").GetComponent("BoxActivated")).boxActive);
		Box9Active=(((BoxActivated)GameObject.Find("BoxActivation9").GetComponent("BoxActivated")).boxActive);
		// Runs every frame, so this object is destroyed in the first frame after the ninth box
		// is activated.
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
