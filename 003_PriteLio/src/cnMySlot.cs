using UnityEngine;

public class cnMySlot : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The body is empty, so calling this has no effect.
    /// </summary>
    void SetSlot(sPCLoadData2CL data2cl)
    {
    }
}
