using UnityEngine;

/// <summary>
/// The menu's quit disc (the UnityScript "Menu-discquit" that MenuScript reads by name): selected while
/// the mouse is on it.
/// </summary>
[System.Serializable]
public class Menu_discquit : MonoBehaviour
{
	public bool selected = false;

	public void OnMouseEnter() { selected = true; }
	public void OnMouseExit() { selected = false; }
	public void OnMouseDown() { Application.Quit(); }
}
