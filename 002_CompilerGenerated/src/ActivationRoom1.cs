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
		// Each line reads the one static BoxActivated.activated flag, shared by every BoxActivated
		// box, so all nine end up equal; the named object only has to exist with that component.
		Box1Active=((GameObject.Find("BoxActivation1").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box2Active=((GameObject.Find("BoxActivation2").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box3Active=((GameObject.Find("BoxActivation3").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box4Active=((GameObject.Find("BoxActivation4").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box5Active=((GameObject.Find("BoxActivation5").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box6Active=((GameObject.Find("BoxActivation6").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box7Active=((GameObject.Find("BoxActivation7").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box8Active=((GameObject.Find("BoxActivation8").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		Box9Active=((GameObject.Find("BoxActivation9").GetComponent("BoxActivated") != null) && BoxActivated.activated);
		// Runs every frame, so this object is destroyed in the first frame after the shared flag
		// turns true.
		counter();
	}
	
	/// <summary>
	/// Needs all nine flags true; because they share one source, one activated box is enough.
	/// </summary>
	public void counter (){
		if (((Box1Active) && (Box2Active) && (Box3Active) && (Box4Active) && (Box5Active) && (Box6Active) && (Box7Active) && (Box8Active) && (Box9Active))){
			Destroy(gameObject);
		}
	}
}
