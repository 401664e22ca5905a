using UnityEngine;

/// <summary>
/// The menu's setForce disc (the UnityScript "Menu-discsetForce" that MenuScript reads by name): selected while
/// the mouse is on it; loaded once clicked, until clicked again.
/// </summary>
[System.Serializable]
public class Menu_discsetForce : MonoBehaviour
{
	public bool selected = false;
	public bool loaded = false;

	public void OnMouseEnter() { selected = true; }
	public void OnMouseExit() { selected = false; }
	public void OnMouseDown() { loaded = !loaded; }
}
