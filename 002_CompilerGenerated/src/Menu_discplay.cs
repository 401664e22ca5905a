using UnityEngine;

/// <summary>
/// The menu's play disc (the UnityScript "Menu-discplay" that MenuScript reads by name): selected while
/// the mouse is on it.
/// </summary>
[System.Serializable]
public class Menu_discplay : MonoBehaviour
{
	public bool selected = false;

	public void OnMouseEnter() { selected = true; }
	public void OnMouseExit() { selected = false; }
}
