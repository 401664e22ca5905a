using UnityEngine;

/// <summary>
/// The puzzle's push control on Controlprefab (the UnityScript "PUSH-control 3" that emitTexture reads by
/// name): COselected once the control is clicked, until it is clicked again.
/// </summary>
[System.Serializable]
public class PUSH_control_3 : MonoBehaviour
{
	public bool COselected = false;

	public void OnMouseDown() { COselected = !COselected; }
}
