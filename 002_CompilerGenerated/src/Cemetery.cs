using UnityEngine;

/// <summary>
/// Holds no logic; it only marks the object as carrying this component.
/// </summary>
[System.Serializable]
public class Cemetery : MonoBehaviour {

	
	// Update is called once per frame
	public void Update () {
	}
}
